/*
 * Contract for images stored against an order, fetched by the order id.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IOrderImageRepository : IRepository<OrderImage>
    {
        Task<List<OrderImage>> GetByOrderId(string orderId);
    }
}
