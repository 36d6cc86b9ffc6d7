/*
 * Stores companies and adds a fetch of several companies by id in one query.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class CompanyRepository : Repository<Company>, ICompanyRepository
    {
        public CompanyRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<Company>> GetAllByIds(IEnumerable<string> ids)
        {
            // The ids are copied to a list for Contains; ids that have no company are simply
            // missing from the result.
            List<string> idList = ids.ToList();
            return Query(q => q.Where(c => idList.Contains(c.Id)));
        }
    }
}
