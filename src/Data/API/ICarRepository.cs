/*
 * Car storage contract that adds a lookup of all cars of one color.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface ICarRepository : IRepository<Car>
    {
        Task<List<Car>> GetAllByColor(string color);
    }
}
