/*
 * Stores issue messages for orders. Add stamps the creation time, which both readers order by:
 * GetAllByOrderId lists oldest first, and GetLatest takes only the newest through its own context.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class OrderIssueMessageRepository : Repository<OrderIssueMessage>, IOrderIssueMessageRepository
    {
        public OrderIssueMessageRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public override Task<OrderIssueMessage> Add(OrderIssueMessage message)
        {
            // Overwrites any time the caller set, so the ordering always follows when the row was
            // added, in UTC.
            message.CreatedDate = DateTime.UtcNow;
            return base.Add(message);
        }

        public Task<List<OrderIssueMessage>> GetAllByOrderId(string orderId)
        {
            // Sorted oldest first by the stamped time.
            return Query(q => q.Where(m => m.OrderId == orderId).OrderBy(m => m.CreatedDate));
        }

        public async Task<OrderIssueMessage?> GetLatest(string orderId)
        {
            using var db = Open();
            // Newest first, then the top row; null when the order has no messages.
            return await db.OrderIssueMessages.Where(m => m.OrderId == orderId).OrderByDescending(m => m.CreatedDate).FirstOrDefaultAsync();
        }
    }
}
