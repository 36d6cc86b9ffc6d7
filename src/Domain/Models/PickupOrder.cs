/*
 * A customer's pickup request, placed in a group, matched to a company and optionally placed in a
 * route.
 */
namespace Valsadex.Domain.Models
{
    public class PickupOrder
    {
        public string Id { get; set; }
        public string? Name { get; set; }
        public string? Message { get; set; }
        public string? Address { get; set; }
        public string? PostNo { get; set; }
        public string? PickupgroupId { get; set; }
        public string? PickupCompanyId { get; set; }
        public string? PickupRouteId { get; set; }
        public PickupOrderStatus Status { get; set; }
        public string? CreatedBy { get; set; }
        public string? DefaultImageId { get; set; }
        /// <summary>
        /// The order's position within its route, set by UpdateOrderInRoute.
        /// </summary>
        public int OrderInRoute { get; set; }
    }
}
