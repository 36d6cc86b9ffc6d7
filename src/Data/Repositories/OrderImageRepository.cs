/*
 * Stores images of orders and adds a fetch of all images for one order.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class OrderImageRepository : Repository<OrderImage>, IOrderImageRepository
    {
        public OrderImageRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<OrderImage>> GetByOrderId(string orderId)
        {
            // Returns an empty list when the order has no images; the rows are not ordered.
            return Query(q => q.Where(i => i.OrderId == orderId));
        }
    }
}
