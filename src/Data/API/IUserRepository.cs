/*
 * Contract for users: lookups by mobile, email or credentials that may give null, the super users,
 * users inside or outside an id list, and a switch of a user's super-user flag.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IUserRepository : IRepository<User>
    {
        Task<User?> GetByMobileNumber(string mobileNumber);

        Task<User?> GetByEmail(string email);

        Task<User?> GetByCredentials(string username, string password);

        Task<User?> GetByEmailCredentials(string email, string password);

        Task<List<User>> GetAllSuperUsers();

        Task<List<User>> GetUsersInList(IEnumerable<string> ids);

        Task<List<User>> GetRegisteredUsersNotInList(IEnumerable<string> ids);

        Task<bool> UpdateSuperUserPrivilage(string userId, bool isSuperUser);
    }
}
