/*
 * Stores pickup images using only the shared Repository calls, with no queries of its own.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class PickupImageRepository : Repository<PickupImage>, IPickupImageRepository
    {
        public PickupImageRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }
    }
}
