/*
 * Queries and updates stored users by mobile, email, credentials, super-user flag and lists of
 * ids, each as one filter handed to the base repository's First, Query or Change.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class UserRepository : Repository<User>, IUserRepository
    {
        public UserRepository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        public Task<User?> GetByMobileNumber(string mobileNumber)
        {
            return First(u => u.Mobile == mobileNumber);
        }

        public Task<User?> GetByEmail(string email)
        {
            return First(u => u.Email == email);
        }

        public Task<User?> GetByCredentials(string username, string password)
        {
            // The username argument is compared with Mobile, not with Email or Name.
            return First(u => u.Mobile == username && u.Password == password);
        }

        public Task<User?> GetByEmailCredentials(string email, string password)
        {
            return First(u => u.Email == email && u.Password == password);
        }

        public Task<List<User>> GetAllSuperUsers()
        {
            return Query(q => q.Where(u => u.IsSuperUser));
        }

        public Task<List<User>> GetUsersInList(IEnumerable<string> ids)
        {
            // Materializing the ids once gives the query a concrete list, which EF Core translates
            // into an SQL IN test; an empty list matches no user.
            List<string> idList = ids.ToList();
            return Query(q => q.Where(u => idList.Contains(u.Id)));
        }

        public Task<List<User>> GetRegisteredUsersNotInList(IEnumerable<string> ids)
        {
            List<string> idList = ids.ToList();
            // Only users flagged IsUser count, so a record without that flag never appears, even
            // when its id is absent from the list.
            return Query(q => q.Where(u => u.IsUser && !idList.Contains(u.Id)));
        }

        public Task<bool> UpdateSuperUserPrivilage(string userId, bool isSuperUser)
        {
            return Change(u => u.Id == userId, u => u.IsSuperUser = isSuperUser);
        }
    }
}
