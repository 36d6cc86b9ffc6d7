/*
 * Contract for pickup orders: lookups by route and status, a company's unhandled and handled
 * orders, and changes to an order's company, route, status, default image or place in its route.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Data.API.Models;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IOrdersRepository : IRepository<PickupOrder>
    {
        Task<List<PickupOrder>> GetAllByRouteId(string routeId);

        Task<List<PickupOrder>> GetAllInStatus(PickupOrderStatus status);

        Task<List<PickupOrder>> GetAllNotInStatus(PickupOrderStatus status);

        Task<List<PickupOrder>> GetAllNotInStatus(PickupOrderStatus status, string routeId);

        /// <summary>
        /// Unhandled means status Assigned or WAITING; GetAllHandledForCompany returns every other
        /// status.
        /// </summary>
        Task<List<PickupOrder>> GetAllUnhandledForCompany(string companyId);

        Task<List<PickupOrder>> GetAllHandledForCompany(string companyId);

        Task<PickupOrderStatus> UpdatePickupStatus(string orderId, PickupOrderStatus status);

        Task UpdatePickupStatus(string orderId, OrderStatusUpdateModel model);

        Task UpdatePickupCompany(string orderId, string companyId, PickupOrderStatus status);

        Task UpdatePickupRoute(string orderId, string routeId, PickupOrderStatus status);

        /// <summary>
        /// Takes the route id first; the order is cleared only while it is still on that route.
        /// </summary>
        Task RemovePickupRoute(string routeId, string orderId, PickupOrderStatus status);

        Task UpdateDefaultImage(string orderId, string imageId);

        Task UpdateOrderInRoute(List<PickupOrder> orders);
    }
}
