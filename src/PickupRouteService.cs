/*
 * Creates, updates and lists a company's pickup routes, and attaches orders to or detaches them
 * from a route. Route results are turned into detail models by the injected mapper, which is
 * handed the driver's user record so it can fill in the driver name. Driver lookups go to the user
 * repository; the list path batches them into one query. Order moves change the order's status and
 * status log entries are written through OrderLogUtil, which the constructor builds from the same
 * repository factory.
 */
using Valsadex.Domain.Models;
using Valsadex.Services.BusinessUtil;
using Valsadex.Services.Interfaces;
using Valsadex.Services.Models;
using Valsadex.Services.Util.ObjectMapping;

namespace Valsadex.Services
{
    public class PickupRouteService : BaseService
    {
        private readonly IServiceModelMapper mapper;
        private OrderLogUtil orderLogUtil;
        public PickupRouteService(IRepositoryFactory factory, IServiceModelMapper objectMapper) : base(factory) {
            mapper = objectMapper;
            this.orderLogUtil = new OrderLogUtil(factory);
        }

        /// <summary>
        /// The company and the OPEN status are set on the incoming object before it is saved, so
        /// whatever the caller put in those fields is replaced.
        /// </summary>
        public async Task<PickupRouteDetail> AddNew(PickupRoute pickupRoute, string companyId)
        {
            pickupRoute.CompanyId = companyId;
            pickupRoute.Status = PickupRouteStatus.OPEN;
            PickupRoute route = await RepositoryFactory.PickupRouteRepository.Add(pickupRoute);
            User user = await GetUserForRoute(route.Driver);
            return mapper.GetPickupRoute(route, user);
        }

        /// <summary>
        /// The route id from the argument is written onto the object, so an id in the body never
        /// chooses which route is updated.
        /// </summary>
        public async Task<PickupRouteDetail> UpdatePickupRoute(PickupRoute pickupRoute, string companyId, string routeId)
        {
            pickupRoute.Id = routeId;
            PickupRoute route = await RepositoryFactory.PickupRouteRepository.Update(pickupRoute, companyId, routeId);
            User user = await GetUserForRoute(route.Driver);
            return mapper.GetPickupRoute(route, user);
        }

        /// <summary>
        /// An empty or null driver id skips the query and returns null, which the mapper turns into
        /// an empty driver name.
        /// </summary>
        private async Task<User> GetUserForRoute(string driverId)
        {
            User user = null;
            if (!string.IsNullOrEmpty(driverId))
            {
                user = await RepositoryFactory.UserRepository.GetById(driverId);
            }
            return user;
        }

        public Task<PickupRoute> GetPickupRouteById(string id)
        {
            return RepositoryFactory.PickupRouteRepository.GetById(id);
        }


        /// <summary>
        /// Driver ids are filtered to non-empty values and de-duplicated, so three routes sharing
        /// one driver cause a single user lookup in one batched call.
        /// </summary>
        public async Task<List<PickupRouteDetail>> GetAllRoutesByCompanyId(string companyId)
        {
            List<PickupRoute> routes = await RepositoryFactory.PickupRouteRepository.GetByCompanyId(companyId);
            IEnumerable<string> userIds = routes.Where(r => !string.IsNullOrEmpty(r.Driver)).Select(r => r.Driver).Distinct();
            List<User> users = await RepositoryFactory.UserRepository.GetUsersInList(userIds);
            return mapper.GetPickupRoutes(routes, users);
        }

        /// <summary>
        /// The order is read before the update so its earlier status can be logged as the "from"
        /// value of the change to IN_PROGRESS.
        /// </summary>
        public async Task AddOrderToRoute(string routeId, string orderId, string userId)
        {
            // Check what order status was
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(orderId);
            // Assign route to order
            await RepositoryFactory.OrdersRepository.UpdatePickupRoute(orderId, routeId, PickupOrderStatus.IN_PROGRESS);
            await orderLogUtil.AddLog(orderId, userId, order.Status, PickupOrderStatus.IN_PROGRESS);
        }

        /// <summary>
        /// Sets the order back to WAITING and logs the change from its earlier status.
        /// </summary>
        public async Task RemoveOrderFromRoute(string routeId, string orderId, String userId)
        {
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(orderId);
            // Note that this call takes the route id first, while UpdatePickupRoute above takes
            // the order id first.
            await RepositoryFactory.OrdersRepository.RemovePickupRoute(routeId, orderId, PickupOrderStatus.WAITING);
            await orderLogUtil.AddLog(orderId, userId, order.Status, PickupOrderStatus.WAITING);
        }
    }
}
