/*
 * Converts domain entities into detail models for callers, using an AutoMapper instance for the
 * copied fields and then filling in fields that come from related records. The list methods join
 * each item to its related record by id in memory, and each delegates to the matching single-item
 * method, so both paths fill fields the same way. A missing related record leaves its fields
 * unset, or, for the driver name, empty.
 */
using AutoMapper;
using Valsadex.Domain.Models;
using Valsadex.Domain.Models.DTO;
using Valsadex.Services.Models;

namespace Valsadex.Services.Util.ObjectMapping
{
    public class ServiceModelAutoMapper: IServiceModelMapper
    {
        private readonly IMapper mapper;

        public ServiceModelAutoMapper()
        {
            mapper = AutoMapperCreator.GetAutoMapper();
        }
        public List<CompanyUserDetail> GetCompanyUserDetails(List<User> users, List<CompanyUser> companyUsers)
        {
            return users.Select((user) =>
            {
                // Each user is paired with the first company-user row whose UserId matches; output
                // order follows the users list.
                CompanyUser companyUser = companyUsers.FirstOrDefault(u => u.UserId.Equals(user.Id));
                return GetCompanyUserDetail(user, companyUser);
            }).ToList();
        }

        public CompanyUserDetail GetCompanyUserDetail(User user, CompanyUser companyUser)
        {
            CompanyUserDetail detail = mapper.Map<CompanyUserDetail>(user);
            // With no matching row the admin, pickup and id fields keep whatever the base mapping
            // gave them.
            if (companyUser != null)
            {
                detail.IsCompanyAdmin = companyUser.IsCompanyAdmin;
                detail.IsPickupUser = companyUser.IsPickupUser;
                detail.CompanyUserId = companyUser.Id;
            }
            return detail;
        }

        public List<PickupOrderDetail> GetPickupOrders(List<PickupOrder> orders, List<PickupGroup> pickupGroups, List<PickupRoute> pickupRoutes)
        {
            List<PickupOrderDetail> details = new List<PickupOrderDetail>();

            foreach (PickupOrder order in orders)
            {
                // Empty group or route ids skip the search and give null, so the order's group and
                // route names come out null.
                PickupGroup pickupGroup = string.IsNullOrEmpty(order.PickupgroupId) ? null : pickupGroups.FirstOrDefault((g) => g.Id.Equals(order.PickupgroupId));
                PickupRoute pickupRoute = string.IsNullOrEmpty(order.PickupRouteId) ? null : pickupRoutes.FirstOrDefault((r) => r.Id.Equals(order.PickupRouteId));
                details.Add(GetPickupOrder(order, pickupGroup, pickupRoute));
            }
            return details;
        }

        public PickupOrderDetail GetPickupOrder(PickupOrder order, PickupGroup group, PickupRoute route)
        {
            PickupOrderDetail detail = mapper.Map<PickupOrderDetail>(order);
            detail.GroupName = group?.Name;
            detail.PickupRouteName = route?.Description;
            return detail;
        }


        public PickupRouteDetail GetPickupRoute(PickupRoute route, User user)
        {
            PickupRouteDetail detail = mapper.Map<PickupRouteDetail>(route);
            // A null user, from no driver or no match, gives an empty string rather than null.
            detail.DriverName = user?.Name ?? string.Empty;
            return detail;
        }

        public List<PickupRouteDetail> GetPickupRoutes(List<PickupRoute> routes, List<User> users)
        {
            List<PickupRouteDetail> details = new List<PickupRouteDetail>();
            routes.ForEach((route) =>
            {
                // Drivers are matched by string equality on id; a route whose driver is absent
                // from users gets an empty driver name.
                User user = users.FirstOrDefault(u => u.Id == route.Driver);
                details.Add(GetPickupRoute(route, user));
            });
            return details;
        }
    }
}
