/*
 * Contract for a company's SMS setting, giving null where the company has none.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface ICompanySmsSettingRepository : IRepository<CompanySmsSetting>
    {
        Task<CompanySmsSetting?> GetByCompanyId(string companyId);
    }
}
