/*
 * Contract for an order's issue messages: all of them oldest first, or only the newest.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IOrderIssueMessageRepository : IRepository<OrderIssueMessage>
    {
        Task<List<OrderIssueMessage>> GetAllByOrderId(string orderId);

        Task<OrderIssueMessage?> GetLatest(string orderId);
    }
}
