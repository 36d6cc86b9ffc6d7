/*
 * Stores post numbers and adds a lookup by KommuneNavn and a sorted list of each distinct
 * KommuneNavn.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class PostNumberRepository : Repository<PostNumber>, IPostNumberRepository
    {
        public PostNumberRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<PostNumber>> GetAllByKummuneNavn(string kommuneNavn)
        {
            // Exact match on KommuneNavn; no rows gives an empty list.
            return Query(q => q.Where(p => p.KommuneNavn == kommuneNavn));
        }

        public Task<List<string>> GetAllOrderedKummuneNavn()
        {
            // Distinct runs before the sort, so each KommuneNavn appears once, in ascending order.
            return Query(q => q.Select(p => p.KommuneNavn).Distinct().OrderBy(n => n));
        }
    }
}
