/*
 * Contract for pickup routes; the three-argument Update replaces a route only if that company owns
 * it and otherwise gives null, and HasPendingPickupRoutes checks a driver for routes that are not
 * completed.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IPickupRouteRepository : IRepository<PickupRoute>
    {
        Task<PickupRoute?> Update(PickupRoute route, string companyId, string routeId);

        Task<List<PickupRoute>> GetByIds(IEnumerable<string> ids);

        Task<List<PickupRoute>> GetByCompanyId(string companyId);

        Task<bool> HasPendingPickupRoutes(string userId);

        Task UpdateStatus(string routeId, PickupRouteStatus status);
    }
}
