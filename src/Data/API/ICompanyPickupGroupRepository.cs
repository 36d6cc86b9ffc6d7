/*
 * Contract for the links between companies and pickup groups: lookups by either side, a count per
 * company, and adding or removing one link.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface ICompanyPickupGroupRepository : IRepository<CompanyPickupGroup>
    {
        Task<List<CompanyPickupGroup>> GetAllByGroupId(string groupId);

        Task<List<CompanyPickupGroup>> GetAllByCompanyId(string companyId);

        Task<long> GetCompanyGroupCount(string companyId);

        /// <summary>
        /// Gives each group id once across all the given companies.
        /// </summary>
        Task<List<string>> GetGroupsIdsByCompanyIds(IEnumerable<string> companyIds);

        Task<CompanyPickupGroup> AddGroupTocompany(string companyId, string groupId);

        Task RemoveGroupFromCompany(string companyId, string groupId);
    }
}
