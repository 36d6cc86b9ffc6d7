/*
 * Company storage contract that adds a fetch of every company whose id is listed.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface ICompanyRepository : IRepository<Company>
    {
        Task<List<Company>> GetAllByIds(IEnumerable<string> ids);
    }
}
