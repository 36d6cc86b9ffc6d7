/*
 * A company's planned run of pickups; Driver holds a user's id.
 */
namespace Valsadex.Domain.Models
{
    public class PickupRoute
    {
        public string Id { get; set; }
        public string? CompanyId { get; set; }
        public string? Description { get; set; }
        public string? Driver { get; set; }
        public PickupRouteStatus Status { get; set; }
    }
}
