/*
 * Contract for the post numbers a company serves; the two-argument Add stamps the company id on
 * every item before storing them.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface ICompanyPostNumberRepository : IRepository<CompanyPostNumber>
    {
        Task Add(string companyId, List<CompanyPostNumber> companyPostNumbers);

        Task<List<CompanyPostNumber>> GetAllByCompanyPostNumber(string postNumber);

        Task<List<CompanyPostNumber>> GetAllByCompanyId(string companyId);

        Task<long> CountByCompanyId(string companyId);
    }
}
