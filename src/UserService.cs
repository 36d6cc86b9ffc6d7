/*
 * Manages user accounts through the repository factory: registration, lookups and privilege
 * updates. Passwords pass through the injected encryptor before they are stored or used in
 * credential lookups, so the stored and queried forms match. RegisterUser and GetByMobileNumber
 * work together: GetByMobileNumber can create a bare SMS user with an empty email, and a later
 * registration with that mobile takes over that record instead of adding a new one.
 */
using Valsadex.Common.Exceptions;
using Valsadex.Common.Exceptions.Validation;
using Valsadex.Domain.Models;
using Valsadex.Services.Interfaces;
using Valsadex.Services.Util.Encryption;

namespace Valsadex.Services
{
    public class UserService : BaseService
    {
        private readonly IEncryptor passwordEncryptor;

        public UserService(IRepositoryFactory factory, IEncryptor encryptor) : base(factory){
            this.passwordEncryptor = encryptor;
        }

        /// <summary>
        /// Rejects an email already in use. With no mobile match it inserts a new user; otherwise
        /// it may upgrade the matched record. Example: an SMS user created with mobile M and Email
        /// "" then registers with M; the record keeps its Id and CreatedDate and gets the new
        /// fields and the encrypted password.
        /// </summary>
        public async Task<User> RegisterUser(User user)
        {
            User userByMobile = null;
            // Registration always produces an ordinary user, whatever flags the caller sent.
            user.IsUser = true;
            user.IsSuperUser = false;
            if (!string.IsNullOrEmpty(user.Mobile))
            {
                userByMobile = await RepositoryFactory.UserRepository.GetByMobileNumber(user.Mobile);
            }

            if (!string.IsNullOrEmpty(user.Email))
            {
                User userByEmail = await RepositoryFactory.UserRepository.GetByEmail(user.Email);
                if (userByEmail != null)
                {
                    throw new ValidationFailureException("User registration failed. User already exists - " + user.Email, "Registration", "User", ExceptionCodes.USER_REGISTRATION_USER_EXISTS);
                }
            }

            if (userByMobile == null)
            {
                return await CreateUser(user);
            }

            // Only a mobile-matched record without an email may be taken over; a record that
            // already has an email counts as an existing registration.
            if (!string.IsNullOrEmpty(userByMobile.Email)){
                throw new ValidationFailureException("User registration failed. User already exists - " + user.Email, "Registration", "User", ExceptionCodes.USER_REGISTRATION_USER_EXISTS);
            }

            user.Id = userByMobile.Id;
            user.CreatedDate = userByMobile.CreatedDate;
            user.Password = this.passwordEncryptor.GetEncryptedString(user.Password);
            return await RepositoryFactory.UserRepository.Update(user);
        }

        /// <summary>
        /// Returns the stored user with Password blanked, so the encrypted value is not handed back
        /// to the caller.
        /// </summary>
        private async Task<User> CreateUser(User user)
        {
            user.Password = this.passwordEncryptor.GetEncryptedString(user.Password);
            user = await RepositoryFactory.UserRepository.Add(user);
            user.Password = string.Empty;
            return user;
        }

        /// <summary>
        /// Encrypts the plain password first, because lookups compare against the encrypted form
        /// written at registration.
        /// </summary>
        public Task<User> GetByCredentials(string username, string password)
        {
            password = this.passwordEncryptor.GetEncryptedString(password);
            return RepositoryFactory.UserRepository.GetByCredentials(username, password);
        }

        public async Task<User> GetByEmailCredentials(string email, string password)
        {
            password = this.passwordEncryptor.GetEncryptedString(password);
            return await RepositoryFactory.UserRepository.GetByEmailCredentials(email, password);
        }

        /// <summary>
        /// Get-or-create: an unknown number gets a new record flagged IsSMSUser, with an empty name
        /// and email.
        /// </summary>
        public async Task<User> GetByMobileNumber(string mobileNumber)
        {
            User user = await RepositoryFactory.UserRepository.GetByMobileNumber(mobileNumber);
            if (user == null)
            {
                user = await RepositoryFactory.UserRepository.Add(new User() { Mobile = mobileNumber, Name = "", Email = "", IsSMSUser = true });
            }
            return user;
        }

        public Task<User> GetUserById(string id)
        {
            return RepositoryFactory.UserRepository.GetById(id);
        }

        public Task<List<User>> GetAllUsers()
        {
            return RepositoryFactory.UserRepository.GetAll();
        }

        public Task<CompanyUser> GetOverallUserRights(string userId)
        {
            return RepositoryFactory.CompanyUserRespoitory.GetOverallUserRights(userId);
        }

        public Task<bool> UpdateSuperUserPrivilage(string userId, bool isSuperUser)
        {
            return RepositoryFactory.UserRepository.UpdateSuperUserPrivilage(userId, isSuperUser);
        }

        public Task<User> UpdateUser(User user)
        {
            return RepositoryFactory.UserRepository.Update(user);
        }

        public Task<List<CompanyUser>> GetCompanyUsersByUserId(string userId)
        {
            return RepositoryFactory.CompanyUserRespoitory.GetAllByUserId(userId);
        }
    }

}
