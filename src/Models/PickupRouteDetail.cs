/*
 * Extends a pickup route with a driver name string.
 */
using Valsadex.Domain.Models;

namespace Valsadex.Services.Models
{
    public class PickupRouteDetail : PickupRoute
    {
        public string DriverName { get; set; }
    }
}
