/*
 * Contract for the log entries of an order, fetched by the order's id.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IOrderLogRepository : IRepository<OrderLog>
    {
        Task<List<OrderLog>> GetAllByOrderId(string orderId);
    }
}
