/*
 * Adds group name, pickup route name and user phone number to a pickup order.
 */
using Valsadex.Domain.Models;

namespace Valsadex.Services.Models
{
    public class PickupOrderDetail: PickupOrder
    {
        public string GroupName { get; set; }
        public string PickupRouteName { get; set; }
        public string UserPhoneNumber { get; set; }
    }
}
