/*
 * Exposes company operations over several repositories from the shared factory: companies, their
 * users and rights, served post numbers, pickup groups and SMS settings. Most methods pass
 * straight through to one repository. The ones that combine calls first read company-user links
 * and then users and map the pair into detail objects through the injected mapper. Others check a
 * precondition and throw ValidationFailureException with an exception code before writing. Company
 * matching is delegated to a CompanyUtil built from the same factory.
 */
using Valsadex.Common.Exceptions;
using Valsadex.Common.Exceptions.Validation;
using Valsadex.Domain.Models;
using Valsadex.Domain.Models.DTO;
using Valsadex.Services.BusinessUtil;
using Valsadex.Services.Models;
using Valsadex.Services.Util.ObjectMapping;
using Valsadex.Services.Interfaces;
using Valsadex.Data.API.Interfaces;
using Valsadex.External.API;

namespace Valsadex.Services
{
    public class CompanyService : BaseService
    {
        private readonly IServiceModelMapper mapper;
        private CompanyUtil companyUtil;

        public CompanyService(IRepositoryFactory factory,IServiceModelMapper objectMapper) : base(factory) {
            mapper = objectMapper;
            // CompanyUtil is created here from the same factory, so it works against the same
            // repositories as this service.
            companyUtil = new CompanyUtil(factory);
        }

        public Task<Company> AddNewCompany(Company company) {
            return RepositoryFactory.CompanyRepository.Add(company);
        }

        public Task UpdateCompany(Company company) {
            return RepositoryFactory.CompanyRepository.Update(company);
        }

        public Task<List<Company>> GetAllCompanies() {
            return RepositoryFactory.CompanyRepository.GetAll();
        }

        public async Task<List<Company>> GetAllByMatchCriteria(CompanyMatchCriteria matchCriteria) {
            // Two steps: the util resolves company ids that match the criteria's group and post
            // number, and then the companies are loaded by those ids. A null criteria object
            // throws before either call.
            var comanyIds = await companyUtil.GetCompaniesByGroupAndPostNumber(matchCriteria.GroupId, matchCriteria.PostNumber);
            return await RepositoryFactory.CompanyRepository.GetAllByIds(comanyIds);
        }

        public Task<Company> GetById(string id) {
            return RepositoryFactory.CompanyRepository.GetById(id);
        }

        public async Task<List<User>> GetUsersNotInCompany(string companyId){
            List<CompanyUser> companyUsers = await RepositoryFactory.CompanyUserRespoitory.GetByCompanyId(companyId);
            // Select is lazy, so the id sequence is only enumerated when the user repository
            // consumes it. Users linked to the company are excluded by these ids, and which users
            // count as registered is decided by the repository query.
            var ids = companyUsers.Select(x => x.UserId);
            return await RepositoryFactory.UserRepository.GetRegisteredUsersNotInList(ids);
        }

        public async Task<List<CompanyUserDetail>> GetCompanyUsers(string companyId) {
            List<CompanyUser> companyUsers = await RepositoryFactory.CompanyUserRespoitory.GetByCompanyId(companyId);
            var ids = companyUsers.Select(x => x.UserId);
            // Users and their company links are fetched separately, and the mapper receives both
            // lists and builds the detail objects from them.
            List<User> users = await RepositoryFactory.UserRepository.GetUsersInList(ids);
            return mapper.GetCompanyUserDetails(users, companyUsers);
        }

        public async Task<CompanyUserDetail> AddUserToCompany(CompanyUser user)
        {
            // Looks up the link for this exact company and user pair; a null result means the user
            // is not yet in the company.
            var existing = await RepositoryFactory.CompanyUserRespoitory.GetByCompanyId(user.CompanyId, user.UserId);
            if (existing == null)
            {
                // The parameter is replaced by the link returned from Add, and its UserId is then
                // used to load the User for the detail object.
                user = await RepositoryFactory.CompanyUserRespoitory.Add(user);
                var savedUser = await RepositoryFactory.UserRepository.GetById(user.UserId);
                return mapper.GetCompanyUserDetail(savedUser, user);
            }

            // Reached only when a link already exists, so adding the same user to the same company
            // twice writes nothing and fails with COMPANY_USER_EXISTS.
            throw new ValidationFailureException("Adding user to company failed. User already exists.", "AddToCompany", "User", ExceptionCodes.COMPANY_USER_EXISTS);
        }

        public async Task<bool> RemoveUserFromCompany(string companyId, string userId) {
            // The pending-route check takes only the user id, not the company id, so pending
            // routes block removal regardless of which company is named.
            var hasPendingRoutes = await RepositoryFactory.PickupRouteRepository.HasPendingPickupRoutes(userId);
            if (hasPendingRoutes) {
                throw new ValidationFailureException("Delete user failed. User has pending routes", "RemoveUserFromCompany", "User", ExceptionCodes.REMOVE_COMPANY_USER_HAS_ROUTE);
            }
            return await RepositoryFactory.CompanyUserRespoitory.RemoveUserFromCompany(companyId, userId);
        }

        public Task<CompanyUser> GetCompanyUserRights(string companyId, string userId) {
            return RepositoryFactory.CompanyUserRespoitory.GetByCompanyId(companyId, userId);
        }

        public Task<List<CompanyUser>> GetCompanyUsersByAdminUser(string userid) {
            return RepositoryFactory.CompanyUserRespoitory.GetUsersWithAdminRight(userid);
        }

        public Task<List<CompanyUser>> GetCompanyUsersByPickupUser(string userid) {
            return RepositoryFactory.CompanyUserRespoitory.GetUsersWithPickupRight(userid);
        }

        public async Task<List<CompanyPostNumber>> AddCompanyPostNumber(string companyId, List<CompanyPostNumber> companypostnumbers) {
            await RepositoryFactory.CompanyPostNumberRepository.Add(companyId, companypostnumbers);
            // Returns the same list that was passed in rather than re-reading storage, so the
            // result reflects the objects as the caller supplied them.
            return companypostnumbers;
        }

        public async Task<List<CompanyPostNumber>> GetCompanyPostNumbersByCompanyId(string companyId) {
            return await RepositoryFactory.CompanyPostNumberRepository.GetAllByCompanyId(companyId);
        }

        public Task<bool> ChangeAdminRights(string companyId, string userId, bool isAdmin) {
            return RepositoryFactory.CompanyUserRespoitory.ChangeAdminRights(companyId, userId, isAdmin);
        }

        public Task<bool> ChangePickupUserRights(string companyId, string userId, bool isPickupUser) {
            return RepositoryFactory.CompanyUserRespoitory.ChangePickupUserRights(companyId, userId, isPickupUser);
        }


        /// <summary>
        /// Gets a count of the postnumbers for company
        /// </summary>
        public async Task<long> GetCompanyPostNumbersCountByCompanyId(string companyId) {
            return await RepositoryFactory.CompanyPostNumberRepository.CountByCompanyId(companyId);
        }

        public async Task<bool> DeleteCompanyPostNumberByID(string companyPostNumberId) {
            await RepositoryFactory.CompanyPostNumberRepository.DeleteById(companyPostNumberId);
            // Returns true once the delete completes; a failing delete surfaces as an exception,
            // never as false.
            return true;
        }

        public Task<List<CompanyPickupGroup>> GetCompanyPickupGroups(string companyId) {
            return RepositoryFactory.CompanyPickupGroupRepository.GetAllByCompanyId(companyId);
        }

        public Task<long> GetGroupCount(string companyId) {
            return RepositoryFactory.CompanyPickupGroupRepository.GetCompanyGroupCount(companyId);
        }

        public Task<CompanyPickupGroup> AddGroupToCompany(string companyId, string groupId) {
            return RepositoryFactory.CompanyPickupGroupRepository.AddGroupTocompany(companyId, groupId);
        }

        public Task RemovePickupGroupFromCompany(string companyId, string groupId) {
            return RepositoryFactory.CompanyPickupGroupRepository.RemoveGroupFromCompany(companyId, groupId);
        }

        public Task<CompanySmsSetting> GetCompanySmsSettings(string companyId) {
            return RepositoryFactory.CompanySmsSettingRepository.GetByCompanyId(companyId);
        }

        public Task<CompanySmsSetting> UpdateCompanySmsSettings(CompanySmsSetting companysmssetting) {
            return RepositoryFactory.CompanySmsSettingRepository.Update(companysmssetting);
        }

        public async Task<CompanySmsSetting> AddCompanySmsSettings(CompanySmsSetting companysmssettings) {
            return await RepositoryFactory.CompanySmsSettingRepository.Add(companysmssettings);
        }
    }
}
