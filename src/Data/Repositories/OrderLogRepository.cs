/*
 * Stores the log entries of orders and adds a fetch of one order's entries.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class OrderLogRepository : Repository<OrderLog>, IOrderLogRepository
    {
        public OrderLogRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<OrderLog>> GetAllByOrderId(string orderId)
        {
            // Matches on PickupOrderId; the entries come back unordered.
            return Query(q => q.Where(l => l.PickupOrderId == orderId));
        }
    }
}
