/*
 * Stores pickup routes. The company-scoped Update checks ownership before it replaces anything.
 * The other members fetch routes by ids or company, count a driver's routes that are not
 * completed, and set a route's status through the shared Change.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class PickupRouteRepository : Repository<PickupRoute>, IPickupRouteRepository
    {
        public PickupRouteRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        /// <summary>
        /// Replaces the route with that id only where it belongs to that company.
        /// </summary>
        public async Task<PickupRoute?> Update(PickupRoute route, string companyId, string routeId)
        {
            // A route that is missing or belongs to another company gives null, and nothing is
            // written.
            if (await First(r => r.Id == routeId && r.CompanyId == companyId) == null)
            {
                return null;
            }
            // Forcing the id and company onto the item keeps the replacement on the same row and
            // owner, whatever the caller put in them.
            route.Id = routeId;
            route.CompanyId = companyId;
            // The shared Update copies the item's values onto the stored row; it gives null if the
            // row was deleted after the check.
            return await Update(route);
        }

        public Task<List<PickupRoute>> GetByIds(IEnumerable<string> ids)
        {
            List<string> idList = ids.ToList();
            return Query(q => q.Where(r => idList.Contains(r.Id)));
        }

        public Task<List<PickupRoute>> GetByCompanyId(string companyId)
        {
            return Query(q => q.Where(r => r.CompanyId == companyId));
        }

        public async Task<bool> HasPendingPickupRoutes(string userId)
        {
            // Any route of that driver in a status other than Completed counts as pending.
            return await Count(r => r.Driver == userId && r.Status != PickupRouteStatus.Completed) > 0;
        }

        public Task UpdateStatus(string routeId, PickupRouteStatus status)
        {
            // Sets the status on the route with that id; an unknown id changes nothing.
            return Change(r => r.Id == routeId, r => r.Status = status);
        }
    }
}
