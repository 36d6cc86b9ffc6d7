/*
 * Contract for pickup groups, which carry an Order number for sorting; GetLastPickupGroupOrder
 * gives the highest number, or 0 when there are no groups.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IPickupGroupRepository : IRepository<PickupGroup>
    {
        Task<List<PickupGroup>> GetActiveGroupsByIDs(IEnumerable<string> ids);

        Task<List<PickupGroup>> GetByIDs(IEnumerable<string> ids);

        Task<int> GetLastPickupGroupOrder();

        Task<List<PickupGroup>> GetOrderGreaterThan(int order);

        Task UpdateGroupOrder(List<PickupGroup> pickupGroups);
    }
}
