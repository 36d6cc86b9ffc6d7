/*
 * Finds the ids of companies that serve both a given pickup group and a given post number. It
 * queries two repositories through the shared factory and intersects the company ids from the two
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valsadex.Domain.Models;
using Valsadex.Services.Interfaces;

namespace Valsadex.Services.BusinessUtil
{
    internal class CompanyUtil
    {
        private IRepositoryFactory repositoryFactory;

        public CompanyUtil(IRepositoryFactory factory)
        {
            this.repositoryFactory = factory;
        }

        public async Task<List<string>> GetCompaniesByGroupAndPostNumber(string group, string postNumber)
        {
            var companyGroups = await this.repositoryFactory.CompanyPickupGroupRepository.GetAllByGroupId(group);

            var companyPostNumber = await this.repositoryFactory.CompanyPostNumberRepository.GetAllByCompanyPostNumber(postNumber);

            // If both lookups come back null or empty, the method skips to the empty list at the
            // end.
            if (companyGroups?.Count > 0 || companyPostNumber?.Count > 0)
            {
                var companiesGroup = companyGroups.Select(g => g.CompanyId);
                var companiesFromPostNumbers = companyPostNumber.Select(p => p.CompanyId);
                // Keeps the group-side order and any duplicates. For example, groups [A, B, C] and
                // post numbers [C, A] give [A, C].
                return companiesGroup.Where(g => companiesFromPostNumbers.Contains(g)).ToList();
            }

            return new List<string>();
        }
    }
}
