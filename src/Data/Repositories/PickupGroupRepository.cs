using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    /// <summary>
    /// Stores pickup groups, sorted by their Order number. Besides the lookups it gives the highest
    /// Order in use and saves new Order values group by group, so groups can be appended or
    /// renumbered.
    /// </summary>
    public class PickupGroupRepository : Repository<PickupGroup>, IPickupGroupRepository
    {
        public PickupGroupRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public override Task<List<PickupGroup>> GetAll()
        {
            // Overrides the shared GetAll so every caller gets the groups sorted by Order.
            return Query(q => q.OrderBy(g => g.Order));
        }

        public Task<List<PickupGroup>> GetActiveGroupsByIDs(IEnumerable<string> ids)
        {
            List<string> idList = ids.ToList();
            // Keeps only active groups among the given ids, sorted by Order.
            return Query(q => q.Where(g => g.IsActive && idList.Contains(g.Id)).OrderBy(g => g.Order));
        }

        public Task<List<PickupGroup>> GetByIDs(IEnumerable<string> ids)
        {
            List<string> idList = ids.ToList();
            // Unlike the active lookup, this one includes inactive groups and does not sort.
            return Query(q => q.Where(g => idList.Contains(g.Id)));
        }

        public async Task<int> GetLastPickupGroupOrder()
        {
            using var db = Open();
            // The cast to int? lets Max give null on an empty table instead of throwing, which
            // then becomes 0; with Orders 1, 2 and 5 the result is 5.
            return await db.PickupGroups.MaxAsync(g => (int?)g.Order) ?? 0;
        }

        public Task<List<PickupGroup>> GetOrderGreaterThan(int order)
        {
            // Strictly greater: with order 3, a group at 3 is excluded.
            return Query(q => q.Where(g => g.Order > order));
        }

        public async Task UpdateGroupOrder(List<PickupGroup> pickupGroups)
        {
            foreach (PickupGroup group in pickupGroups)
            {
                // One save per group; a group id that no longer exists is skipped without an
                // error.
                await Change(g => g.Id == group.Id, g => g.Order = group.Order);
            }
        }
    }
}
