/*
 * Stores the post numbers a company serves. The batch Add ties each item to the company first,
 * then stores them all with one save; the lookups read without tracking.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class CompanyPostNumberRepository : Repository<CompanyPostNumber>, ICompanyPostNumberRepository
    {
        public CompanyPostNumberRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task Add(string companyId, List<CompanyPostNumber> companyPostNumbers)
        {
            // This sets CompanyId on the caller's own objects, so they carry the id after the
            // call.
            companyPostNumbers.ForEach(c => c.CompanyId = companyId);
            // The shared Add gives each item with an empty Id a new Guid and saves the whole list
            // at once; an empty list saves nothing.
            return Add(companyPostNumbers);
        }

        public Task<List<CompanyPostNumber>> GetAllByCompanyPostNumber(string postNumber)
        {
            return Query(q => q.Where(c => c.PostNumber == postNumber));
        }

        public Task<List<CompanyPostNumber>> GetAllByCompanyId(string companyId)
        {
            return Query(q => q.Where(c => c.CompanyId == companyId));
        }

        public Task<long> CountByCompanyId(string companyId)
        {
            return Count(c => c.CompanyId == companyId);
        }
    }
}
