/*
 * Company, route and status that one UpdatePickupStatus call writes onto an order together; null
 * ids clear the order's fields.
 */
using Valsadex.Domain.Models;

namespace Valsadex.Data.API.Models
{
    public class OrderStatusUpdateModel
    {
        public string? CompanyId { get; set; }
        public string? PickupRouteId { get; set; }
        public PickupOrderStatus Status { get; set; }
    }
}
