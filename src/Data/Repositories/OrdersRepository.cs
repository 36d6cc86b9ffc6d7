using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API.Models;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    /// <summary>
    /// Stores pickup orders and adds the order-specific queries and updates. Reads go through the
    /// shared Query without tracking. Each update goes through Change, which loads the matching
    /// rows in a fresh context, sets fields and saves, so an update for an id with no row saves
    /// nothing. Status, company and route are written together where a step changes more than one
    /// of them.
    /// </summary>
    public class OrdersRepository : Repository<PickupOrder>, IOrdersRepository
    {
        public OrdersRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<PickupOrder>> GetAllByRouteId(string routeId)
        {
            return Query(q => q.Where(o => o.PickupRouteId == routeId));
        }

        public Task<List<PickupOrder>> GetAllInStatus(PickupOrderStatus status)
        {
            return Query(q => q.Where(o => o.Status == status));
        }

        public Task<List<PickupOrder>> GetAllNotInStatus(PickupOrderStatus status)
        {
            return Query(q => q.Where(o => o.Status != status));
        }

        public Task<List<PickupOrder>> GetAllNotInStatus(PickupOrderStatus status, string routeId)
        {
            // Only orders on that route whose status differs from the given one.
            return Query(q => q.Where(o => o.PickupRouteId == routeId && o.Status != status));
        }

        /// <summary>
        /// The company's orders still waiting for a route.
        /// </summary>
        public Task<List<PickupOrder>> GetAllUnhandledForCompany(string companyId)
        {
            // Together with GetAllHandledForCompany this splits the company's orders: each one is
            // in exactly one of the two lists, by whether its status is Assigned or WAITING.
            return Query(q => q.Where(o => o.PickupCompanyId == companyId && (o.Status == PickupOrderStatus.Assigned || o.Status == PickupOrderStatus.WAITING)));
        }

        public Task<List<PickupOrder>> GetAllHandledForCompany(string companyId)
        {
            return Query(q => q.Where(o => o.PickupCompanyId == companyId && o.Status != PickupOrderStatus.Assigned && o.Status != PickupOrderStatus.WAITING));
        }

        public async Task<PickupOrderStatus> UpdatePickupStatus(string orderId, PickupOrderStatus status)
        {
            // The requested status is returned even when no order has that id, because Change's
            // result is not checked.
            await Change(o => o.Id == orderId, o => o.Status = status);
            return status;
        }

        public Task UpdatePickupStatus(string orderId, OrderStatusUpdateModel model)
        {
            // All three fields are overwritten, so a null CompanyId or PickupRouteId in the model
            // clears the order's value.
            return Change(o => o.Id == orderId, o =>
            {
                o.PickupCompanyId = model.CompanyId;
                o.PickupRouteId = model.PickupRouteId;
                o.Status = model.Status;
            });
        }

        public Task UpdatePickupCompany(string orderId, string companyId, PickupOrderStatus status)
        {
            return Change(o => o.Id == orderId, o =>
            {
                o.PickupCompanyId = companyId;
                o.Status = status;
            });
        }

        public Task UpdatePickupRoute(string orderId, string routeId, PickupOrderStatus status)
        {
            return Change(o => o.Id == orderId, o =>
            {
                o.PickupRouteId = routeId;
                o.Status = status;
            });
        }

        public Task RemovePickupRoute(string routeId, string orderId, PickupOrderStatus status)
        {
            // The route id is part of the match, so an order that has since moved to another route
            // is left unchanged.
            return Change(o => o.Id == orderId && o.PickupRouteId == routeId, o =>
            {
                o.PickupRouteId = null;
                o.Status = status;
            });
        }

        public Task UpdateDefaultImage(string orderId, string imageId)
        {
            return Change(o => o.Id == orderId, o => o.DefaultImageId = imageId);
        }

        public async Task UpdateOrderInRoute(List<PickupOrder> orders)
        {
            foreach (PickupOrder order in orders)
            {
                // Each order is saved in its own context, one after another; if one fails, the
                // orders before it stay saved.
                await Change(o => o.Id == order.Id, o => o.OrderInRoute = order.OrderInRoute);
            }
        }
    }
}
