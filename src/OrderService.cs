/*
 * Manages pickup orders from creation to pickup or cancellation, with every status change recorded
 * through orderLogUtil as a from/to pair. Read methods load orders and then join their pickup
 * groups and routes through the mapper. Creation happens in two calls: AddNewPickupOrder stores
 * the order, and CompleteOrderCreation later starts the SMS and email notices. Status changes and
 * issue reports rewrite the order, log the transition, and may move the linked route between
 * Planned, InProgress and Completed. Notifications run as tasks that are not awaited. Their
 * helpers log any exception and rethrow it.
 */
using AutoMapper;
using Valsadex.Common.Logging;
using Valsadex.Data.API.Models;
using Valsadex.Domain.Models;
using Valsadex.External.API;
using Valsadex.Services.BusinessUtil;
using Valsadex.Services.Email;
using Valsadex.Services.Interfaces;
using Valsadex.Services.Models;
using Valsadex.Services.Util.ObjectMapping;
using Valsadex.Services.Util.SMS;

namespace Valsadex.Services
{
    /// <summary>
    /// All data access goes through RepositoryFactory, which the base class holds. The two utility
    /// objects are built from that same factory, so they work against the same repositories.
    /// </summary>
    public class OrderService : BaseService
    {
        private readonly IServiceModelMapper mapper;
        /// <summary>
        /// Writes one log row per status transition. The cancellation handlers call it twice to
        /// record an intermediate cancelled state.
        /// </summary>
        private OrderLogUtil orderLogUtil;
        /// <summary>
        /// Used only by AddNewPickupOrder, to find the companies that match an order's group and
        /// post number.
        /// </summary>
        private CompanyUtil companyUtil;
        private EmailService emailService;
        private SMSService smsService;
        private IPelmeVoLogger<OrderService> logger;
        public OrderService(IRepositoryFactory factory, IServiceModelMapper objectMapper, EmailService emailService, SMSService smsService, IPelmeVoLogger<OrderService> logger) : base(factory)
        {
            this.mapper = objectMapper;
            this.orderLogUtil = new OrderLogUtil(factory);
            this.companyUtil = new CompanyUtil(factory);
            this.emailService = emailService;
            this.smsService = smsService;
            this.logger = logger;
        }
        public async Task<List<PickupOrderDetail>> GetAllOrders()
        {
            List<PickupOrder> orders = await RepositoryFactory.OrdersRepository.GetAll();
            return await AttachOrderDetails(orders);
        }

        public async Task<List<PickupOrderDetail>> GetAllByRouteId(string routeId)
        {
            List<PickupOrder> orders = await RepositoryFactory.OrdersRepository.GetAllByRouteId(routeId);
            return await AttachOrderDetails(orders);
        }

        public async Task<List<PickupOrderDetail>> GetAllHandledForCompany(string companyId)
        {
            List<PickupOrder> orders = await RepositoryFactory.OrdersRepository.GetAllHandledForCompany(companyId);
            return await AttachOrderDetails(orders);
        }

        public async Task<List<PickupOrderDetail>> GetAllUnhandledForCompany(string companyId)
        {
            List<PickupOrder> orders = await RepositoryFactory.OrdersRepository.GetAllUnhandledForCompany(companyId);
            return await AttachOrderDetails(orders);
        }


        /// <summary>
        /// The super user lists split orders by status. This one returns only Unhandled orders,
        /// while GetAllHandledBySuperUser returns every other status, including cancelled and
        /// picked up.
        /// </summary>
        public async Task<List<PickupOrderDetail>> GetAllUnhandledBySuperUser()
        {
            List<PickupOrder> orders = await RepositoryFactory.OrdersRepository.GetAllInStatus(PickupOrderStatus.Unhandled);
            return await AttachOrderDetails(orders);
        }

        public async Task<List<PickupOrderDetail>> GetAllHandledBySuperUser()
        {
            List<PickupOrder> orders = await RepositoryFactory.OrdersRepository.GetAllNotInStatus(PickupOrderStatus.Unhandled);
            return await AttachOrderDetails(orders);
        }

        /// <summary>
        /// Groups and routes are fetched in two batch lookups instead of one lookup per order. The
        /// mapper then pairs each order with its group and route.
        /// </summary>
        private async Task<List<PickupOrderDetail>> AttachOrderDetails(List<PickupOrder> orders)
        {
            
            // Ids are de-duplicated, and null or empty ids are dropped, so orders without a group
            // or route add no lookup key. For example, group ids "a", "a" and "" give the single
            // key "a".
            IEnumerable<string> groupIds = orders.Select(o => o.PickupgroupId).Distinct().Where(s => !string.IsNullOrEmpty(s));
            IEnumerable<string> routeIds = orders.Select(o => o.PickupRouteId).Distinct().Where(s => !string.IsNullOrEmpty(s));

            List<PickupGroup> groups = await RepositoryFactory.PickupGroupRepository.GetByIDs(groupIds);
            List<PickupRoute> routes = await RepositoryFactory.PickupRouteRepository.GetByIds(routeIds);

            return mapper.GetPickupOrders(orders, groups, routes);
        }


        public async Task<PickupOrderDetail> GetOrderById(string id)
        {
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(id);
            // Group and route are looked up only when the order carries an id. Otherwise null is
            // passed to the mapper.
            PickupGroup? group = string.IsNullOrEmpty(order.PickupgroupId) ? null : await RepositoryFactory.PickupGroupRepository.GetById(order.PickupgroupId);
            PickupRoute? route = string.IsNullOrEmpty(order.PickupRouteId) ? null : await RepositoryFactory.PickupRouteRepository.GetById(order.PickupRouteId);
            PickupOrderDetail detail = mapper.GetPickupOrder(order, group, route);
            // The phone number comes from the user who created the order. It stays null when the
            // user repository returns no user.
            User user = await RepositoryFactory.UserRepository.GetById(order.CreatedBy);
            detail.UserPhoneNumber = user?.Mobile;
            return detail;
        }

        /// <summary>
        /// Fills in the creator and the initial status before the insert, so the stored row already
        /// holds the assignment.
        /// </summary>
        public async Task<PickupOrder> AddNewPickupOrder(PickupOrder order, string userId)
        {
            order.CreatedBy = userId;
           
            // Matches companies on both the order's pickup group and its post number.
            List<string> suitableCompanies = await companyUtil.GetCompaniesByGroupAndPostNumber(order.PickupgroupId, order.PostNo);
            // A company is assigned only when exactly one matches. A null list, no match or
            // several matches (for example two companies) leave the order Unhandled for a super
            // user to assign.
            if(suitableCompanies?.Count == 1)
            {
                order.PickupCompanyId = suitableCompanies[0];
                order.Status = PickupOrderStatus.Assigned;
            } else
            {
                order.Status=PickupOrderStatus.Unhandled;
            }
            PickupOrder createdOrder = await RepositoryFactory.OrdersRepository.Add(order);
            // The first log entry always runs from Created to the status chosen above.
            await this.orderLogUtil.AddLog(createdOrder.Id, userId, PickupOrderStatus.Created, order.Status);
            return createdOrder;
        }

        private async Task InformCustomer_OrderCreation(string userId)
        {
            try
            {
                User user = await RepositoryFactory.UserRepository.GetById(userId);
                smsService.SendOrderCreatedMessage_Customer(user.Mobile);
            }
            catch (Exception ex)
            {

                logger.LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the status stored by AddNewPickupOrder to choose who receives email: super users
        /// for Unhandled, the assigned company's admins for Assigned, and nobody for any other
        /// status. The customer SMS is started in every case.
        /// </summary>
        public async Task CompleteOrderCreation(string orderId, string userId)
        {
            //Handle Sending Message to customer service
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(orderId);
            if(order.Status == PickupOrderStatus.Unhandled)
            {
                // The notification task is started but not awaited, so this method can return
                // before the email is sent.
                _ = InformSuperUsers(order);
            } else if(order.Status == PickupOrderStatus.Assigned)
            {
                _ = InformCompanyAdmins(order);
            }
            _ = InformCustomer_OrderCreation(userId);
        }

        private async Task InformSuperUsers(PickupOrder order)
        {
            try
            {
                List<User> users = await RepositoryFactory.UserRepository.GetAllSuperUsers();
                List<OrderImage> images = await RepositoryFactory.OrderImageRepository.GetByOrderId(order.Id);
                // Users without an email address are filtered out before sending.
                emailService.SendOrderAssigned_ToSuperUsers(users.Where(u => !string.IsNullOrEmpty(u.Email)).ToList(), order, images);
            }
            catch(Exception ex)
            {
                logger.LogException(ex);
                throw;
            }
           
        }

        private async Task InformCompanyAdmins(PickupOrder order)
        {
            try
            {
                // Company admins are resolved in two steps: company-user link rows first, then the
                // user records for their user ids.
                List<CompanyUser> companyUsers = await RepositoryFactory.CompanyUserRespoitory.GetAdminsByCompanyId(order.PickupCompanyId);

                List<User> users = await RepositoryFactory.UserRepository.GetUsersInList(companyUsers.Select(u => u.UserId));

                List<OrderImage> images = await RepositoryFactory.OrderImageRepository.GetByOrderId(order.Id);
                emailService.SendOrderAssigned_ToCompanyAdmin(users.Where(u => !string.IsNullOrEmpty(u.Email)).ToList(), order, images);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                throw;
            }
          
        }

        public Task Update(PickupOrder order)
        {
            return RepositoryFactory.OrdersRepository.Update(order);
        }

        /// <summary>
        /// Returns the status the repository reports after the update. That result, not the
        /// requested status, chooses the route follow-up.
        /// </summary>
        public async Task<PickupOrderStatus> UpdatePickupStatus(string orderId, PickupOrderStatus status, string userId)
        {
            // The order is read before the update. This keeps its previous status for the log and
            // its route, company and creator for the follow-ups.
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(orderId);

            PickupOrderStatus newStatus = await RepositoryFactory.OrdersRepository.UpdatePickupStatus(orderId, status);
            // The log records the requested status as the target, and the prior status comes from
            // the read above.
            await orderLogUtil.AddLog(order.Id, userId, order.Status ,status);
            switch (newStatus)
            {
                case PickupOrderStatus.PickedUp:
                    // The order's creator is the customer who receives the pickup SMS.
                    await HandlePickUp(order.CreatedBy, order.PickupRouteId, order.PickupCompanyId);
                    break;
                default:
                    //Update the route status if needed
                    await HandleRouteInProgress(order.PickupRouteId);
                    break;
            }
            return newStatus;
        }

        /// <summary>
        /// Decides the route status after one of its orders is picked up. The customer SMS is
        /// started first and is not awaited.
        /// </summary>
        private async Task HandlePickUp(string userId, string routeId, string companyId)
        {
            _  = InformCustomer_OrderPickup(userId, companyId);
            PickupRoute pickupRoute = await RepositoryFactory.PickupRouteRepository.GetById(routeId);
            // Counts the orders on this route that are still not PickedUp. The order just updated
            // is already stored as PickedUp, so it is not counted.
            List<PickupOrder> orders = await RepositoryFactory.OrdersRepository.GetAllNotInStatus(PickupOrderStatus.PickedUp, routeId);
            // When no order on the route is left to pick up, the route is Completed. Otherwise a
            // Planned route moves to InProgress, and any other route status is left as it is.
            if (orders == null || orders.Count == 0)
            {
                await RepositoryFactory.PickupRouteRepository.UpdateStatus(routeId, PickupRouteStatus.Completed);
            }
            else if (pickupRoute?.Status == PickupRouteStatus.Planned)
            {
                await RepositoryFactory.PickupRouteRepository.UpdateStatus(routeId, PickupRouteStatus.InProgress);
            } 
        }

        /// <summary>
        /// A Planned or Completed route moves to InProgress. For example, a Completed route whose
        /// order is set back from PickedUp becomes InProgress again. Other route statuses, or a
        /// route that is not found, are left alone.
        /// </summary>
        private async Task HandleRouteInProgress(string routeId)
        {
            PickupRoute pickupRoute = await RepositoryFactory.PickupRouteRepository.GetById(routeId);
            //Update the route status if needed
            if (pickupRoute?.Status == PickupRouteStatus.Planned || pickupRoute?.Status == PickupRouteStatus.Completed)
            {
                await RepositoryFactory.PickupRouteRepository.UpdateStatus(routeId, PickupRouteStatus.InProgress);
            }
        }

        private async Task InformCustomer_OrderPickup(string userId, string companyId)
        {
            try
            {
                User user = await RepositoryFactory.UserRepository.GetById(userId);
                await smsService.SendOrderPickedUpMessage_Customer(user.Mobile, companyId);
            }
            catch (Exception ex)
            {

                logger.LogException(ex);
                throw;
            }
         
        }

        public Task DeleteById(string id) {
            return RepositoryFactory.OrdersRepository.DeleteById(id);
        }

        public Task SetDefaultImage(string orderId, string imageId)
        {
            return RepositoryFactory.OrdersRepository.UpdateDefaultImage(orderId, imageId);
        }

        /// <summary>
        /// Sets the company and the Assigned status whatever the order's prior status was. The log
        /// uses the status read before the update as its origin.
        /// </summary>
        public async Task UpdateCompanyId(string orderId, string companyId, string userId)
        {
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(orderId);
            await RepositoryFactory.OrdersRepository.UpdatePickupCompany(orderId, companyId, PickupOrderStatus.Assigned);

            await orderLogUtil.AddLog(orderId, userId, order.Status, PickupOrderStatus.Assigned);
        }


        /// <summary>
        /// Returns an order image by its id, not a pickup order.
        /// </summary>
        public Task<OrderImage> GetById(string id) { return RepositoryFactory.OrderImageRepository.GetById(id); }

        public Task<List<OrderImage>> GetAllOrderImages()
        {
            return RepositoryFactory.OrderImageRepository.GetAll();
        }

        public Task<List<OrderImage>> GetAllOrderImagesByOrderId(string orderId)
        {
            return RepositoryFactory.OrderImageRepository.GetByOrderId(orderId);
        }

        /// <summary>
        /// The image is linked to the order by overwriting its OrderId before it is stored.
        /// </summary>
        public Task<OrderImage> AddNewOrderImage(OrderImage orderImage, string orderId)
        {
            orderImage.OrderId = orderId;
           return RepositoryFactory.OrderImageRepository.Add(orderImage);
        }

        public Task<PickupImage> AddNewPickupImage(PickupImage pickupImage, string orderId, string userId)
        {
            pickupImage.OrderId = orderId;
            pickupImage.UploadedBy = userId;
            return RepositoryFactory.PickupImageRepository.Add(pickupImage);
        }

        /// <summary>
        /// The issue message is stored first, even when its order does not exist, and null is
        /// returned in that case. The sender type chooses the handler. A sender type not listed
        /// here only stores the message.
        /// </summary>
        public async Task<OrderIssueMessage?> ReportIssue(OrderIssueMessage orderIssueMessage)
        {
            OrderIssueMessage message = await RepositoryFactory.OrderIssueMessageRepository.Add(orderIssueMessage);
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(orderIssueMessage.OrderId);
            if (order != null)
            {
                switch (message.SenderType)
                {
                    case IssueMssageSenderType.User:
                        await HandleUserCancellation(order, message.SenderId);
                        break;
                    case IssueMssageSenderType.PickupUser:
                        await HandlePickupUserCancellation(order, message);
                        break;
                    case IssueMssageSenderType.CompanyAdmin:
                        await HandleCompanyAdminCancellation(order, message);
                        break;
                    case IssueMssageSenderType.SuperUser:
                        await HandleSuperUserCancellation(order, message.SenderId);
                        break;
                }
                return message;
            }
            return null;
        }

        /// <summary>
        /// A customer cancellation clears both company and route, so the order leaves every
        /// company's and route's lists.
        /// </summary>
        private async Task HandleUserCancellation(PickupOrder order, string userId)
        {
            await RepositoryFactory.OrdersRepository.UpdatePickupStatus(order.Id, new OrderStatusUpdateModel
            {
                CompanyId = null,
                PickupRouteId = null,
                Status = PickupOrderStatus.CustomerCancelled
            });

            await orderLogUtil.AddLog(order.Id, userId, order.Status, PickupOrderStatus.CustomerCancelled);
        }

        /// <summary>
        /// A pickup user cancellation keeps the order with its company but removes it from its
        /// route. It is logged as CancelledByPickupUser followed by a return to Assigned.
        /// </summary>
        private async Task HandlePickupUserCancellation(PickupOrder order, OrderIssueMessage message)
        {
            string cancelledBy = message.SenderId;
            await RepositoryFactory.OrdersRepository.UpdatePickupStatus(order.Id, new OrderStatusUpdateModel
            {
                CompanyId = order.PickupCompanyId,
                PickupRouteId = null,
                Status = PickupOrderStatus.Assigned
            });

            //Note: we are doing this cancellation + back to assigned to track how many times the pickup user has cancelled. 
            await orderLogUtil.AddLog(order.Id, cancelledBy, order.Status, PickupOrderStatus.CancelledByPickupUser);
            await orderLogUtil.AddLog(order.Id, cancelledBy, PickupOrderStatus.CancelledByPickupUser, PickupOrderStatus.Assigned);

            // Both notifications are started without being awaited, so ReportIssue returns before
            // they finish.
            InformCustomer_OrderCancellation(order.CreatedBy, order.PickupCompanyId);
            InformCompanyAdmins(order, message.Message);
        }

        /// <summary>
        /// Overload used for pickup user cancellations. It sends the cancellation email with the
        /// issue text to the company admins instead of the assignment email.
        /// </summary>
        private async Task InformCompanyAdmins(PickupOrder order, string issueMessage)
        {
            try
            {
                List<CompanyUser> companyUsers = await RepositoryFactory.CompanyUserRespoitory.GetAdminsByCompanyId(order.PickupCompanyId);

                List<User> users = await RepositoryFactory.UserRepository.GetUsersInList(companyUsers.Select(u => u.UserId));

                List<OrderImage> images = await RepositoryFactory.OrderImageRepository.GetByOrderId(order.Id);
                emailService.SendCancelledByPickupUser_ToCompanyAdmin(users.Where(u => !string.IsNullOrEmpty(u.Email)).ToList(), order, images, issueMessage);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                throw;
            }

        }

        private async Task InformCustomer_OrderCancellation(string userId, string companyId)
        {
            try
            {
                User user = await RepositoryFactory.UserRepository.GetById(userId);
                await smsService.SendOrderCancelledMessage_Customer(user.Mobile, companyId);
            }
            catch (Exception ex)
            {

                logger.LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// A company admin cancellation removes the company and the route and returns the order to
        /// Unhandled, so a super user can assign it again. Super users are then emailed without
        /// awaiting the send.
        /// </summary>
        private async Task HandleCompanyAdminCancellation(PickupOrder order, OrderIssueMessage issueMessage)
        {
            await RepositoryFactory.OrdersRepository.UpdatePickupStatus(order.Id, new OrderStatusUpdateModel
            {
                CompanyId = null,
                PickupRouteId = null,
                Status = PickupOrderStatus.Unhandled
            });

            //Note: we are doing this cancellation + back to unhandled to track how many times the company admin has cancelled. 
            await orderLogUtil.AddLog(order.Id, issueMessage.SenderId, order.Status, PickupOrderStatus.CancelledByCompanyAdmin);
            await orderLogUtil.AddLog(order.Id, issueMessage.SenderId, PickupOrderStatus.CancelledByCompanyAdmin, PickupOrderStatus.Unhandled);

            InformSuperUsers(order, issueMessage.Message);
        }

        private async Task InformSuperUsers(PickupOrder order, string issueMessage)
        {
            try
            {
                List<User> users = await RepositoryFactory.UserRepository.GetAllSuperUsers();
                List<OrderImage> images = await RepositoryFactory.OrderImageRepository.GetByOrderId(order.Id);
                emailService.SendCancelledByCompanyAdmin_ToSuperUser(users.Where(u => !string.IsNullOrEmpty(u.Email)).ToList(), order, images, issueMessage);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// A super user cancellation clears company and route, like a customer cancellation, but
        /// logs SuperUserCancelled as the target.
        /// </summary>
        private async Task HandleSuperUserCancellation(PickupOrder order, string userId)
        {
            await RepositoryFactory.OrdersRepository.UpdatePickupStatus(order.Id, new OrderStatusUpdateModel
            {
                CompanyId = null,
                PickupRouteId = null,
                Status = PickupOrderStatus.SuperUserCancelled
            });

            await orderLogUtil.AddLog(order.Id, userId, order.Status, PickupOrderStatus.SuperUserCancelled);
        }

        public Task<OrderIssueMessage?> GetIssueById(string issueId) { return RepositoryFactory.OrderIssueMessageRepository.GetById(issueId); }

        public Task<List<OrderIssueMessage>> GetIssuesByOrderId(string orderId)
        {
            return RepositoryFactory.OrderIssueMessageRepository.GetAllByOrderId(orderId);
        }

        public Task<List<OrderLog>> GetOrderLogsByOrderId(string orderId)
        {
            return RepositoryFactory.OrderLogRepository.GetAllByOrderId(orderId);
        }

        public Task UpdateOrderInRoute(List<PickupOrder> pickupOrders)
        {
            return this.RepositoryFactory.OrdersRepository.UpdateOrderInRoute(pickupOrders);
        }

        /// <summary>
        /// Sends free text to the order's creator, found through the order's CreatedBy.
        /// </summary>
        public async Task SendSMSToCustomer(string orderId, string message)
        {
            PickupOrder order = await RepositoryFactory.OrdersRepository.GetById(orderId);
            User customer = await RepositoryFactory.UserRepository.GetById(order.CreatedBy);
            this.smsService.SendMessage(customer.Mobile, message);
        }

        /// <summary>
        /// The choice of the latest message for the order is left to the repository's GetLatest.
        /// </summary>
        public Task<OrderIssueMessage?> GetLastIssueMessage(string orderId)
        {
            return RepositoryFactory.OrderIssueMessageRepository.GetLatest(orderId);    
        }
    }
}
