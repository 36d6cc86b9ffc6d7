/*
 * Contract for user memberships in companies, each carrying admin and pickup rights. It offers
 * lookups by company or user, the rights merged over all of a user's memberships, and changes or
 * removal that report whether a matching membership existed.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface ICompanyUserRespoitory : IRepository<CompanyUser>
    {
        Task<List<CompanyUser>> GetByCompanyId(string companyId);

        /// <summary>
        /// This overload returns one membership or null.
        /// </summary>
        Task<CompanyUser?> GetByCompanyId(string companyId, string userId);

        Task<List<CompanyUser>> GetAdminsByCompanyId(string companyId);

        Task<List<CompanyUser>> GetAllByUserId(string userId);

        Task<List<CompanyUser>> GetUsersWithAdminRight(string userId);

        Task<List<CompanyUser>> GetUsersWithPickupRight(string userId);

        Task<CompanyUser> GetOverallUserRights(string userId);

        Task<bool> RemoveUserFromCompany(string companyId, string userId);

        Task<bool> ChangeAdminRights(string companyId, string userId, bool isAdmin);

        Task<bool> ChangePickupUserRights(string companyId, string userId, bool isPickupUser);
    }
}
