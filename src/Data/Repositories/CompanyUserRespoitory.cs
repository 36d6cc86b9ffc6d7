/*
 * Keeps memberships of users in companies, each with an admin flag and a pickup flag. Lookups
 * filter by company, by user, or by user plus one of the flags. GetOverallUserRights merges a
 * user's memberships in memory into one CompanyUser that is never stored. Removal and the two
 * rights changes go through the shared Delete and Change and return whether any matching
 * membership existed.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class CompanyUserRespoitory : Repository<CompanyUser>, ICompanyUserRespoitory
    {
        public CompanyUserRespoitory(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<List<CompanyUser>> GetByCompanyId(string companyId)
        {
            return Query(q => q.Where(c => c.CompanyId == companyId));
        }

        public Task<CompanyUser?> GetByCompanyId(string companyId, string userId)
        {
            // Gives the first membership of that user in that company, or null when there is none.
            return First(c => c.CompanyId == companyId && c.UserId == userId);
        }

        public Task<List<CompanyUser>> GetAdminsByCompanyId(string companyId)
        {
            return Query(q => q.Where(c => c.CompanyId == companyId && c.IsCompanyAdmin));
        }

        public Task<List<CompanyUser>> GetAllByUserId(string userId)
        {
            return Query(q => q.Where(c => c.UserId == userId));
        }

        public Task<List<CompanyUser>> GetUsersWithAdminRight(string userId)
        {
            return Query(q => q.Where(c => c.UserId == userId && c.IsCompanyAdmin));
        }

        public Task<List<CompanyUser>> GetUsersWithPickupRight(string userId)
        {
            return Query(q => q.Where(c => c.UserId == userId && c.IsPickupUser));
        }

        /// <summary>
        /// The rights of all the user's memberships together in one CompanyUser.
        /// </summary>
        public async Task<CompanyUser> GetOverallUserRights(string userId)
        {
            // Example: with memberships {admin, not pickup} and {not admin, pickup}, both merged
            // flags are true; with no memberships, both are false.
            List<CompanyUser> memberships = await GetAllByUserId(userId);
            return new CompanyUser
            {
                UserId = userId,
                IsCompanyAdmin = memberships.Any(c => c.IsCompanyAdmin),
                IsPickupUser = memberships.Any(c => c.IsPickupUser)
            };
        }

        public async Task<bool> RemoveUserFromCompany(string companyId, string userId)
        {
            // Delete returns the number of rows it removed, so true means at least one membership
            // for the pair was removed.
            return await Delete(c => c.CompanyId == companyId && c.UserId == userId) > 0;
        }

        public Task<bool> ChangeAdminRights(string companyId, string userId, bool isAdmin)
        {
            // Change updates every matching membership and returns false when the pair has none,
            // in which case nothing is saved.
            return Change(c => c.CompanyId == companyId && c.UserId == userId, c => c.IsCompanyAdmin = isAdmin);
        }

        public Task<bool> ChangePickupUserRights(string companyId, string userId, bool isPickupUser)
        {
            return Change(c => c.CompanyId == companyId && c.UserId == userId, c => c.IsPickupUser = isPickupUser);
        }
    }
}
