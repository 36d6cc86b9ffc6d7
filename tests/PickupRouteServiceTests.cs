/*
 * Checks pickup routes per company: a new route starts OPEN, an update replaces its fields and
 * resolves the driver's name, listing shows every route with its driver, and putting an order into
 * a route and taking it out changes the order's route, status and log.
 */
using Valsadex.Domain.Models;

namespace Valsadex.Services.Tests
{
    public class PickupRouteServiceTests
    {
        private readonly TestServices services = new TestServices();

        [Fact]
        public async Task RoutesAreAddedUpdatedAndListedWithTheirDriver()
        {
            var (company, _, admin) = await services.AddCompany("Hent", "4793333333");
            var monday = await services.Routes.AddNew(new PickupRoute { Description = "Monday", Driver = admin.Id }, company.Id);
            await services.Routes.AddNew(new PickupRoute { Description = "Tuesday" }, company.Id);
            Assert.Equal(PickupRouteStatus.OPEN, monday.Status);

            // The new values come in a fresh PickupRoute, with the company id and route id passed
            // separately; the result carries DriverName looked up from the Driver user id.
            var updated = await services.Routes.UpdatePickupRoute(new PickupRoute { Description = "Monday east", Driver = admin.Id, Status = PickupRouteStatus.Planned }, company.Id, monday.Id);
            Assert.Equal("HentAdmin", updated.DriverName);
            Assert.Equal(PickupRouteStatus.Planned, (await services.Routes.GetPickupRouteById(monday.Id)).Status);

            var routes = await services.Routes.GetAllRoutesByCompanyId(company.Id);
            // The Tuesday route has no driver and lists an empty name. Sorting makes the check
            // independent of listing order.
            Assert.Equal(new[] { "", "HentAdmin" }, routes.Select(r => r.DriverName).OrderBy(n => n));
        }

        [Fact]
        public async Task OrderIsPutInARouteAndTakenOut()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            PickupOrder order = await services.AddOrder(await services.Register("Kari", "4791111111"), group);
            var route = await services.Routes.AddNew(new PickupRoute { Description = "Monday" }, company.Id);

            // Adding links the order to the route and moves it to IN_PROGRESS.
            await services.Routes.AddOrderToRoute(route.Id, order.Id, admin.Id);
            PickupOrder routed = await services.Orders.GetOrderById(order.Id);
            Assert.Equal((route.Id, PickupOrderStatus.IN_PROGRESS), (routed.PickupRouteId, routed.Status));

            await services.Routes.RemoveOrderFromRoute(route.Id, order.Id, admin.Id);
            PickupOrder removed = await services.Orders.GetOrderById(order.Id);
            // Removing clears the route link and returns the order to WAITING.
            Assert.Equal((null, PickupOrderStatus.WAITING), (removed.PickupRouteId, removed.Status));
            // The log records each change as its own entry: Assigned when the order was created,
            // then the two route moves.
            Assert.Equal(new[] { PickupOrderStatus.Assigned, PickupOrderStatus.IN_PROGRESS, PickupOrderStatus.WAITING },
                (await services.Orders.GetOrderLogsByOrderId(order.Id)).Select(l => l.ToStatus));
        }
    }
}
