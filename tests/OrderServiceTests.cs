/*
 * Tests the order service end to end: listing orders by state, changing and deleting orders,
 * images, issues and the status log, company assignment when an order is created, pickup status
 * changes with their SMS and route updates, and cancellations by each kind of sender. Each test
 * builds its own data through TestServices helpers. AddCompany gives a company that serves its
 * group and post number 0150 and has an admin member. AddOrder leaves a new order Assigned to the
 * matching company, with a first log entry. Mails and Sms read back what was sent; their count
 * argument equals the number the assertions expect so far.
 */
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
            // Three orders are set up: one assigned to the company, one placed in its route, and
            // one in a group that no company serves.
            PickupOrder assigned = await services.AddOrder(kari, group, "Sofa");
            PickupOrder routed = await services.AddOrder(kari, group, "Table");
            // No company serves the new Garden group, so this order stays Unhandled without a
            // company.
            PickupOrder unhandled = await services.AddOrder(kari, await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Garden", IsActive = true }), "Hedge");
            var route = await services.Routes.AddNew(new PickupRoute { Description = "Monday" }, company.Id);
            // Placing the order in a route moves it from the company's unhandled list to its
            // handled list.
            await services.Routes.AddOrderToRoute(route.Id, routed.Id, admin.Id);

            Assert.Equal(3, (await services.Orders.GetAllOrders()).Count);
            // The super-user lists split on whether an order has a company: one order has none,
            // two have one.
            Assert.Equal(unhandled.Id, Assert.Single(await services.Orders.GetAllUnhandledBySuperUser()).Id);
            Assert.Equal(2, (await services.Orders.GetAllHandledBySuperUser()).Count);
            // For the company, an order counts as handled only once it is in a route.
            Assert.Equal(assigned.Id, Assert.Single(await services.Orders.GetAllUnhandledForCompany(company.Id)).Id);
            Assert.Equal(routed.Id, Assert.Single(await services.Orders.GetAllHandledForCompany(company.Id)).Id);
            Assert.Equal("Monday", Assert.Single(await services.Orders.GetAllByRouteId(route.Id)).PickupRouteName);

            var detail = await services.Orders.GetOrderById(routed.Id);
            // GetOrderById joins in the group's name, the route's description and the creator's
            // mobile; AddCompany names its group after the company.
            Assert.Equal(("Table", "Hent group", "Monday", "4791111111"), (detail.Name, detail.GroupName, detail.PickupRouteName, detail.UserPhoneNumber));
        }

        [Fact]
        public async Task OrderIsChangedPlacedInRouteAndDeleted()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder order = await services.AddOrder(kari, await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Garden", IsActive = true }));
            PickupOrder other = await services.AddOrder(kari, group);

            // Assigning a company to an Unhandled order sets the order to Assigned.
            await services.Orders.UpdateCompanyId(order.Id, company.Id, admin.Id);
            order = await services.Orders.GetOrderById(order.Id);
            Assert.Equal((company.Id, PickupOrderStatus.Assigned), (order.PickupCompanyId, order.Status));
            order.Message = "Behind the house";
            await services.Orders.Update(order);
            OrderImage image = await services.Orders.AddNewOrderImage(new OrderImage { ImageBase64 = "data:image/jpeg;base64, AAAA" }, order.Id);
            // SetDefaultImage stores the image's Id on the order.
            await services.Orders.SetDefaultImage(order.Id, image.Id);
            // The partial orders carry only Id and OrderInRoute, and the check below shows that
            // only the position changes while the message and default image stay.
            await services.Orders.UpdateOrderInRoute(new List<PickupOrder> { new PickupOrder { Id = order.Id, OrderInRoute = 2 }, new PickupOrder { Id = other.Id, OrderInRoute = 1 } });

            PickupOrder stored = await services.Orders.GetOrderById(order.Id);
            Assert.Equal(("Behind the house", image.Id, 2), (stored.Message, stored.DefaultImageId, stored.OrderInRoute));
            Assert.Equal(1, (await services.Orders.GetOrderById(other.Id)).OrderInRoute);

            // Deleting removes only that order; the other one remains.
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
            // This image belongs to the second order and must not show up in the first order's
            // list.
            await services.Orders.AddNewOrderImage(new OrderImage { ImageBase64 = "data:image/jpeg;base64, CCCC" }, other.Id);
            // The pickup image takes its order and uploader from the arguments and gets a new Id.
            PickupImage pickedUp = await services.Orders.AddNewPickupImage(new PickupImage { ImageBase64 = "data:image/jpeg;base64, DDDD" }, order.Id, admin.Id);

            // Orders.GetById reads an order image by the image's own Id, not by an order id.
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
            // A second issue from the customer on an already cancelled order is still stored and
            // logged.
            await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = order.Id, SenderId = kari.Id, SenderType = IssueMssageSenderType.User, Message = "Really" });

            Assert.Equal("Sold it", (await services.Orders.GetIssueById(first.Id)).Message);
            // Issues come back in the order they were reported, and the last issue is the latest
            // one.
            Assert.Equal(new[] { "Sold it", "Really" }, (await services.Orders.GetIssuesByOrderId(order.Id)).Select(m => m.Message));
            Assert.Equal("Really", (await services.Orders.GetLastIssueMessage(order.Id)).Message);
            // The log holds the Assigned entry from creation, then one CustomerCancelled entry for
            // each report, even when the status does not change.
            Assert.Equal(new[] { PickupOrderStatus.Assigned, PickupOrderStatus.CustomerCancelled, PickupOrderStatus.CustomerCancelled },
                (await services.Orders.GetOrderLogsByOrderId(order.Id)).Select(l => l.ToStatus));
        }

        [Fact]
        public async Task NewOrderIsAssignedAndAnnounced()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");

            PickupOrder order = await services.AddOrder(kari, group);
            await services.Orders.AddNewOrderImage(new OrderImage { ImageBase64 = "data:image/jpeg;base64, AAAA" }, order.Id);
            // CompleteOrderCreation sends one mail to the company admin with the order's image
            // attached, and one SMS to the customer.
            await services.Orders.CompleteOrderCreation(order.Id, kari.Id);

            // The assertion reads the object that AddOrder returned, which holds the matched
            // company and the Assigned status.
            Assert.Equal((company.Id, PickupOrderStatus.Assigned), (order.PickupCompanyId, order.Status));
            string mail = Assert.Single(await services.Mails(1));
            Assert.Contains("<hentadmin@example.test>", mail);
            Assert.Contains("Subject: Ny hentemelding lagt til ditt firma", mail);
            // The mail body is quoted-printable, where =0A encodes the line break between the HTML
            // paragraphs.
            Assert.Contains("<p>Order: Sofa</p>=0A<p>Address: Storgata 1</p>=0A<p>Message: By the door</p>", mail);
            Assert.Contains("Content-Type: image/jpeg", mail);
            // Each SMS line holds the sender, the recipient and the text, separated by a spaced
            // bar.
            Assert.Equal("Valsadex | 4791111111 | Order created", Assert.Single(await services.Sms(1)));
        }

        [Fact]
        public async Task OrderThatNoSingleCompanyMatchesGoesToTheSuperUsers()
        {
            var (_, group, _) = await services.AddCompany("Hent", "4793333333");
            var (second, _, _) = await services.AddCompany("Bring", "4794444444");
            // Linking the second company to the same group gives two companies that serve both the
            // group and post number 0150.
            await services.Companies.AddGroupToCompany(second.Id, group.Id);
            User boss = await services.Register("Boss", "4795555555");
            // Once made a super user, this user receives the mail when no single company takes the
            // order.
            await services.Users.UpdateSuperUserPrivilage(boss.Id, true);
            User kari = await services.Register("Kari", "4791111111");

            PickupOrder order = await services.AddOrder(kari, group);
            await services.Orders.CompleteOrderCreation(order.Id, kari.Id);

            // With two candidate companies, the order stays Unhandled and no company is set.
            Assert.Equal(PickupOrderStatus.Unhandled, order.Status);
            Assert.Null(order.PickupCompanyId);
            string mail = Assert.Single(await services.Mails(1));
            Assert.Contains("<boss@example.test>", mail);
            Assert.Contains("Subject: Ny hentemelding lagt til superbruker", mail);
        }

        [Fact]
        public async Task CompanySmsTextsAreKeptAndChanged()
        {
            var (company, _, _) = await services.AddCompany("Hent", "4793333333");
            // AddCompanySmsSettings returns the stored setting, which is then changed and saved.
            CompanySmsSetting setting = await services.Companies.AddCompanySmsSettings(new CompanySmsSetting { CompanyId = company.Id, PickedUp = "Hentet!" });

            setting.Cancelled = "Avlyst!";
            await services.Companies.UpdateCompanySmsSettings(setting);

            CompanySmsSetting stored = await services.Companies.GetCompanySmsSettings(company.Id);
            // Reading by company id shows both the added text and the updated one.
            Assert.Equal(("Hentet!", "Avlyst!"), (stored.PickedUp, stored.Cancelled));
        }

        [Fact]
        public async Task PickedUpOrdersTellTheCustomerAndTheLastCompletesTheRoute()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder first = await services.AddOrder(kari, group);
            PickupOrder second = await services.AddOrder(kari, group);
            var route = await services.Routes.AddNew(new PickupRoute { Description = "Monday", Driver = admin.Id }, company.Id);
            // The route is set to Planned before the orders are added to it.
            await services.Routes.UpdatePickupRoute(new PickupRoute { Description = "Monday", Driver = admin.Id, Status = PickupRouteStatus.Planned }, company.Id, route.Id);
            await services.Routes.AddOrderToRoute(route.Id, first.Id, admin.Id);
            await services.Routes.AddOrderToRoute(route.Id, second.Id, admin.Id);

            // UpdatePickupStatus returns the status it stored; the first pickup moves the route to
            // InProgress.
            Assert.Equal(PickupOrderStatus.PickedUp, await services.Orders.UpdatePickupStatus(first.Id, PickupOrderStatus.PickedUp, admin.Id));
            Assert.Equal(PickupRouteStatus.InProgress, (await services.Routes.GetPickupRouteById(route.Id)).Status);
            await services.Orders.UpdatePickupStatus(second.Id, PickupOrderStatus.PickedUp, admin.Id);
            // Once the second and last order is picked up, the route becomes Completed.
            Assert.Equal(PickupRouteStatus.Completed, (await services.Routes.GetPickupRouteById(route.Id)).Status);

            // Each pickup sends the customer the default text, as this company has no SMS
            // settings.
            Assert.All(await services.Sms(2), line => Assert.Equal("Valsadex | 4791111111 | Order picked up", line));
            // The last log entry records the user who changed the status.
            Assert.Equal(admin.Id, (await services.Orders.GetOrderLogsByOrderId(second.Id)).Last().UserId);
        }

        [Fact]
        public async Task StatusOfAnOrderOutsideARouteIsUpdated()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder first = await services.AddOrder(kari, group);
            await services.AddOrder(kari, group);

            // The first order is in no route, yet both status changes are stored and returned.
            Assert.Equal(PickupOrderStatus.IN_PROGRESS, await services.Orders.UpdatePickupStatus(first.Id, PickupOrderStatus.IN_PROGRESS, admin.Id));
            Assert.Equal(PickupOrderStatus.PickedUp, await services.Orders.UpdatePickupStatus(first.Id, PickupOrderStatus.PickedUp, admin.Id));
            // Read back, the order keeps the PickedUp status.
            Assert.Equal(PickupOrderStatus.PickedUp, (await services.Orders.GetOrderById(first.Id)).Status);
        }

        [Fact]
        public async Task PickedUpAndCancelledSmsUseTheCompanysOwnTextWhereItHasOne()
        {
            var (own, group, admin) = await services.AddCompany("Hent", "4793333333");
            // This company has its own texts for picked-up and cancelled orders.
            await services.Companies.AddCompanySmsSettings(new CompanySmsSetting { CompanyId = own.Id, PickedUp = "Hentet!", Cancelled = "Avlyst!" });
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder pickedUp = await services.AddOrder(kari, group);
            PickupOrder cancelled = await services.AddOrder(kari, group);
            var route = await services.Routes.AddNew(new PickupRoute { Description = "Monday" }, own.Id);
            await services.Routes.AddOrderToRoute(route.Id, pickedUp.Id, admin.Id);

            await services.Orders.UpdatePickupStatus(pickedUp.Id, PickupOrderStatus.PickedUp, admin.Id);
            await services.Sms(1);
            // A pickup user's cancellation sends the company's cancelled text and returns the
            // order to the company.
            await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = cancelled.Id, SenderId = admin.Id, SenderType = IssueMssageSenderType.PickupUser, Message = "Too heavy" });
            await services.Sms(2);
            // After the order moves to a second company with no SMS settings, the next
            // cancellation falls back to the default text.
            await services.Orders.UpdateCompanyId(cancelled.Id, (await services.AddCompany("Bring", "4794444444")).company.Id, admin.Id);
            await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = cancelled.Id, SenderId = admin.Id, SenderType = IssueMssageSenderType.PickupUser, Message = "Too heavy" });

            // The read count grows with each send; the third field of each line is the text: the
            // two custom texts, then the default one.
            Assert.Equal(new[] { "Hentet!", "Avlyst!", "Order cancelled" }, (await services.Sms(3)).Select(line => line.Split(" | ")[2]));
        }

        [Fact]
        public async Task PickupUserCancellationReturnsTheOrderToItsCompany()
        {
            var (company, group, admin) = await services.AddCompany("Hent", "4793333333");
            User kari = await services.Register("Kari", "4791111111");
            PickupOrder order = await services.AddOrder(kari, group);
            var route = await services.Routes.AddNew(new PickupRoute { Description = "Monday" }, company.Id);
            await services.Routes.AddOrderToRoute(route.Id, order.Id, admin.Id);

            // The pickup user cancels an order that sits in the company's route.
            await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = order.Id, SenderId = admin.Id, SenderType = IssueMssageSenderType.PickupUser, Message = "Nobody home" });

            PickupOrder stored = await services.Orders.GetOrderById(order.Id);
            // The order stays with its company, leaves the route and is Assigned again.
            Assert.Equal((company.Id, null, PickupOrderStatus.Assigned), (stored.PickupCompanyId, stored.PickupRouteId, stored.Status));
            // The first two log entries come from creation and route placement; the cancellation
            // then adds CancelledByPickupUser and Assigned.
            Assert.Equal(new[] { PickupOrderStatus.CancelledByPickupUser, PickupOrderStatus.Assigned }, (await services.Orders.GetOrderLogsByOrderId(order.Id)).Skip(2).Select(l => l.ToStatus));
            // The customer gets the default cancelled text, as this company has no SMS settings.
            Assert.Equal("Valsadex | 4791111111 | Order cancelled", Assert.Single(await services.Sms(1)));
            string mail = Assert.Single(await services.Mails(1));
            Assert.Contains("Subject: Order cancelled by pickup user", mail);
            // The mail to the company admin carries the reported message as its reason.
            Assert.Contains("<p>Reason: Nobody home</p>", mail);
            Assert.Contains("<hentadmin@example.test>", mail);
        }

        [Fact]
        public async Task EachKindOfSenderLeavesTheOrderInItsOwnStatus()
        {
            var (_, group, admin) = await services.AddCompany("Hent", "4793333333");
            User boss = await services.Register("Boss", "4795555555");
            await services.Users.UpdateSuperUserPrivilage(boss.Id, true);
            User kari = await services.Register("Kari", "4791111111");
            // Expected log statuses after creation for each sender type; the last status is the
            // order's final one.
            var expected = new Dictionary<IssueMssageSenderType, PickupOrderStatus[]>
            {
                [IssueMssageSenderType.User] = new[] { PickupOrderStatus.CustomerCancelled },
                [IssueMssageSenderType.CompanyAdmin] = new[] { PickupOrderStatus.CancelledByCompanyAdmin, PickupOrderStatus.Unhandled },
                [IssueMssageSenderType.SuperUser] = new[] { PickupOrderStatus.SuperUserCancelled }
            };

            foreach (var (senderType, statuses) in expected)
            {
                PickupOrder order = await services.AddOrder(kari, group);
                // The same member is the sender every time, so only the sender type decides the
                // result.
                await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = order.Id, SenderId = admin.Id, SenderType = senderType, Message = "Cancelled" });

                PickupOrder stored = await services.Orders.GetOrderById(order.Id);
                // Every kind of cancellation here clears the company.
                Assert.Equal((null, statuses.Last()), (stored.PickupCompanyId, stored.Status));
                Assert.Equal(statuses, (await services.Orders.GetOrderLogsByOrderId(order.Id)).Skip(1).Select(l => l.ToStatus));
            }
            // An issue for an unknown order id returns null.
            Assert.Null(await services.Orders.ReportIssue(new OrderIssueMessage { OrderId = "none", SenderType = IssueMssageSenderType.SuperUser }));
            // Only the company admin's cancellation sends a mail, and it goes to the super user.
            string mail = Assert.Single(await services.Mails(1));
            Assert.Contains("Subject: Order cancelled by company admin", mail);
            Assert.Contains("<boss@example.test>", mail);
        }

        [Fact]
        public async Task CustomerGetsAnSmsAboutTheOrder()
        {
            var (_, group, _) = await services.AddCompany("Hent", "4793333333");
            PickupOrder order = await services.AddOrder(await services.Register("Kari", "4791111111"), group);

            // The text goes to the mobile of the user who created the order.
            await services.Orders.SendSMSToCustomer(order.Id, "We come at noon");

            Assert.Equal("Valsadex | 4791111111 | We come at noon", Assert.Single(await services.Sms(1)));
        }
    }
}
