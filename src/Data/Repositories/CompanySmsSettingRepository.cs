/*
 * Reads a company's SMS setting through the shared First, without tracking.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class CompanySmsSettingRepository : Repository<CompanySmsSetting>, ICompanySmsSettingRepository
    {
        public CompanySmsSettingRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<CompanySmsSetting?> GetByCompanyId(string companyId)
        {
            // Gives the first match or null; if several settings share a company id, which one
            // comes back is not ordered.
            return First(s => s.CompanyId == companyId);
        }
    }
}
