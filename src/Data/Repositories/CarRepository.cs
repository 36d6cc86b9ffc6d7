/*
 * Stores cars through the shared Repository and adds one filter by color.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class CarRepository : Repository<Car>, ICarRepository
    {
        public CarRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<Car>> GetAllByColor(string color)
        {
            // Returns an empty list when no car has that color.
            return Query(q => q.Where(c => c.Color == color));
        }
    }
}
