using Valsadex.Domain.Models;

namespace Valsadex.Services.Tests
{
    public class OrderServiceTests
    {
        private readonly TestServices services = new TestServices();

        [Fact]
        public async Task OrdersAreListedByStateAndReadInDetail()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder assigned = await services.AddOrder(kari, group, "Sofa");
            PickupOrder routed = await services.AddOrder(kari, group, "Table");
            PickupOrder unhandled = await services.AddOrder(kari, await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Garden", IsActive = true }), "Hedge");
            var route = await services.Routes.AddNew(new PickupRoute { Description = "Monday" }, company.Id);
            await services.Routes.AddOrderToRoute(route.Id, routed.Id, admin.Id);

            Assert.Equal(3, (await services.Orders.GetAllOrders()).Count);
            Assert.Equal(unhandled.Id, Assert.Single(await services.Orders.GetAllUnhandledBySuperUser()).Id);
            Assert.Equal(2, (await services.Orders.GetAllHandledBySuperUser()).Count);
            Assert.Equal(assigned.Id, Assert.Single(await services.Orders.GetAllUnhandledForCompany(company.Id)).Id);
            Assert.Equal(routed.Id, Assert.Single(await services.Orders.GetAllHandledForCompany(company.Id)).Id);
            Assert.Equal("Monday", Assert.Single(await services.Orders.GetAllByRouteId(route.Id)).PickupRouteName);

            var detail = await services.Orders.GetOrderById(routed.Id);
            Assert.Equal(("Table", "Hent group", "Monday", "4791111111"), (detail.Name, detail.GroupName, detail.PickupRouteName, detail.UserPhoneNumber));
        }

        [Fact]
        public async Task OrderIsChangedPlacedInRouteAndDeleted()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder order = await services.AddOrder(kari, await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Garden", IsActive = true }));
            PickupOrder other = await services.AddOrder(kari, group);

            await services.Orders.UpdateCompanyId(order.Id, company.Id, admin.Id);
            order = await services.Orders.GetOrderById(order.Id);
            Assert.Equal((company.Id, PickupOrderStatus.Assigned), (order.PickupCompanyId, order.Status));
            order.Message = "Behind the house";
            await services.Orders.Update(order);
            OrderImage image = await services.Orders.AddNewOrderImage(new OrderImage { ImageBase64 = "data:image/jpeg;base64, AAAA" }, order.Id);
            await services.Orders.SetDefaultImage(order.Id, image.Id);
            await services.Orders.UpdateOrderInRoute(new List<PickupOrder> { new PickupOrder { Id = order.Id, OrderInRoute = 2 }, new PickupOrder { Id = other.Id, OrderInRoute = 1 } });

            PickupOrder stored = await services.Orders.GetOrderById(order.Id);
            Assert.Equal(("Behind the house", image.Id, 2), (stored.Message, stored.DefaultImageId, stored.OrderInRoute));
            Assert.Equal(1, (await services.Orders.GetOrderById(other.Id)).OrderInRoute);

            await services.Orders.DeleteById(order.Id);
            Assert.Equal(other.Id, Assert.Single(await services.Orders.GetAllOrders()).Id);
        }

        [Fact]
        public async Task OrderAndPickupImagesAreStoredAndRead()
        {
            var (_, group, admin) = await services.AddCompany("Hent", "4793333333");
            PickupOrder order = await services.AddOrder(await services.Register("Kari", "4791111111"), group);
            PickupOrder other = await services.AddOrder(admin, group);

            OrderImage front = await services.Orders.AddNewOrderImage(new OrderImage { ImageBase64 = "data:image/jpeg;base64, AAAA" }, order.Id);
            await services.Orders.AddNewOrderImage(new OrderImage { ImageBase64 = "data:image/jpeg;base64, BBBB" }, order.Id);
            await services.Orders.AddNewOrderImage(new OrderImage { ImageBase64 = "data:image/jpeg;base64, CCCC" }, other.Id);
            PickupImage pickedUp = await services.Orders.AddNewPickupImage(new PickupImage { ImageBase64 = "data:image/jpeg;base64, DDDD" }, order.Id, admin.Id);

            Assert.Equal("data:image/jpeg;base64, AAAA", (await services.Orders.GetById(front.Id)).ImageBase64);
            Assert.Equal(2, (await services.Orders.GetAllOrderImagesByOrderId(order.Id)).Count);
            Assert.Equal(3, (await services.Orders.GetAllOrderImages()).Count);
            Assert.Equal((order.Id, admin.Id), (pickedUp.OrderId, pickedUp.UploadedBy));
            Assert.NotNull(pickedUp.Id);
        }

        [Fact]
        public async Task IssuesAndStatusLogOfAnOrderAreRead()
        {
            var (_, group, _) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder order = await services.AddOrder(kari, group);

            OrderIssueMessage first = await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = order.Id, SenderId = kari.Id, SenderType = IssueMssageSenderType.User, Message = "Sold it" });
            await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = order.Id, SenderId = kari.Id, SenderType = IssueMssageSenderType.User, Message = "Really" });

            Assert.Equal("Sold it", (await services.Orders.GetIssueById(first.Id)).Message);
            Assert.Equal(new[] { "Sold it", "Really" }, (await services.Orders.GetIssuesByOrderId(order.Id)).Select(m => m.Message));
            Assert.Equal("Really", (await services.Orders.GetLastIssueMessage(order.Id)).Message);
            Assert.Equal(new[] { PickupOrderStatus.Assigned, PickupOrderStatus.CustomerCancelled, PickupOrderStatus.CustomerCancelled },
                (await services.Orders.GetOrderLogsByOrderId(order.Id)).Select(l => l.ToStatus));
        }
    }
}
