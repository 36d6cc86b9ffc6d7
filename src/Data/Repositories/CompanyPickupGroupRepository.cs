/*
 * Keeps one row per link between a company and a pickup group. Lookups run through the shared
 * Query, which opens a fresh context and reads without tracking, while the add and remove calls
 * write straight through Add and Delete.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class CompanyPickupGroupRepository : Repository<CompanyPickupGroup>, ICompanyPickupGroupRepository
    {
        public CompanyPickupGroupRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<CompanyPickupGroup>> GetAllByGroupId(string groupId)
        {
            return Query(q => q.Where(c => c.GroupId == groupId));
        }

        public Task<List<CompanyPickupGroup>> GetAllByCompanyId(string companyId)
        {
            return Query(q => q.Where(c => c.CompanyId == companyId));
        }

        public Task<long> GetCompanyGroupCount(string companyId)
        {
            return Count(c => c.CompanyId == companyId);
        }

        public Task<List<string>> GetGroupsIdsByCompanyIds(IEnumerable<string> companyIds)
        {
            // The ids are copied to a list once, so the query matches them with Contains against
            // one fixed set.
            List<string> idList = companyIds.ToList();
            // Distinct makes a group linked to several of the listed companies appear once: if
            // companies A and B are both linked to g1, the result is just g1.
            return Query(q => q.Where(c => idList.Contains(c.CompanyId)).Select(c => c.GroupId).Distinct());
        }

        public Task<CompanyPickupGroup> AddGroupTocompany(string companyId, string groupId)
        {
            // Each call stores a new link row, and the shared Add gives it a fresh Guid id.
            return Add(new CompanyPickupGroup { CompanyId = companyId, GroupId = groupId });
        }

        public Task RemoveGroupFromCompany(string companyId, string groupId)
        {
            // Deletes every matching link in the database directly; a pair that is not linked
            // deletes nothing.
            return Delete(c => c.CompanyId == companyId && c.GroupId == groupId);
        }
    }
}
