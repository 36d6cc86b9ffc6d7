/*
 * One status change of a pickup order, with the id of the user who made it.
 */
namespace Valsadex.Domain.Models
{
    public class OrderLog
    {
        public string Id { get; set; }
        public string? PickupOrderId { get; set; }
        public string? UserId { get; set; }
        public PickupOrderStatus FromStatus { get; set; }
        public PickupOrderStatus ToStatus { get; set; }
    }
}
