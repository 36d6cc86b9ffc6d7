using Valsadex.Domain.Models;
using Valsadex.Domain.Models.DTO;
using Valsadex.Services.Models;
using System.Collections.Generic;

namespace Valsadex.Services.Util.ObjectMapping
{
    /// <summary>
    /// Combines domain models into service-layer detail objects. List overloads pair each item with
    /// its related records from the supplied lists.
    /// </summary>
    public interface IServiceModelMapper
    {
        /// <summary>
        /// Map lists of user and companyUser -> companyUserDetails. 
        /// </summary>
        public List<CompanyUserDetail> GetCompanyUserDetails(List<User> users, List<CompanyUser> companyUsers);


        /// <summary>
        /// Map user and companyUser -> companyUserDetails.
        /// </summary>
        public CompanyUserDetail GetCompanyUserDetail(User user, CompanyUser companyUser);

        /// <summary>
        /// Map lists of pickupOrder, pickupGroup and pickupRoute -> pickupOrderDetail.
        /// </summary>
        public List<PickupOrderDetail> GetPickupOrders(List<PickupOrder> orders, List<PickupGroup> pickupGroups, List<PickupRoute> pickupRoutes);

        /// <summary>
        /// Map pickupOrder, pickupGroup and pickupRoute -> pickupOrderDetail.
        /// </summary>
        public PickupOrderDetail GetPickupOrder(PickupOrder order, PickupGroup pickupGroup, PickupRoute route);

        /// <summary>
        /// Map pickupRoute and user -> pickupRouteDetail.
        /// </summary>
        public PickupRouteDetail GetPickupRoute(PickupRoute route, User user);

        /// <summary>
        /// Map pickupRoutes and users -> pickupRouteDetail.
        /// </summary>
        public List<PickupRouteDetail> GetPickupRoutes(List<PickupRoute> routes, List<User> users);
    }
}
