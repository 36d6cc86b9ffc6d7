/*
 * Checks user accounts: registration and sign-in by mobile or email, SMS users created on demand
 * from a mobile number, profile and super-user updates, rights read through company membership,
 * and the rules for duplicate registration and for completing an SMS user.
 */
using Valsadex.Common.Exceptions;
using Valsadex.Common.Exceptions.Validation;
using Valsadex.Domain.Models;

namespace Valsadex.Services.Tests
{
    public class UserServiceTests
    {
        private readonly TestServices services = new TestServices();

        [Fact]
        public async Task RegisteredUserSignsInByMobileAndByEmail()
        {
            User user = await services.Register("Kari", "4791111111");

            Assert.Equal(user.Id, (await services.Users.GetByCredentials("4791111111", "secret")).Id);
            Assert.Equal(user.Id, (await services.Users.GetByEmailCredentials("kari@example.test", "secret")).Id);
        }

        [Fact]
        public async Task MobileNumberGivesTheSameSmsUserEachTime()
        {
            // The first call creates an SMS user for an unknown number; the second finds that same
            // user.
            User first = await services.Users.GetByMobileNumber("4792222222");
            User second = await services.Users.GetByMobileNumber("4792222222");

            Assert.True(first.IsSMSUser);
            Assert.Equal(first.Id, second.Id);
        }

        [Fact]
        public async Task UsersAreAdministeredAndTheirRightsRead()
        {
            User kari = await services.Register("Kari", "4791111111");
            var (company, _, admin) = await services.AddCompany("Hent", "4793333333");
            // Kari joins as a pickup user but not as a company admin.
            await services.Companies.AddUserToCompany(new CompanyUser { CompanyId = company.Id, UserId = kari.Id, IsPickupUser = true });

            kari.Name = "Kari Nordmann";
            await services.Users.UpdateUser(kari);
            Assert.True(await services.Users.UpdateSuperUserPrivilage(kari.Id, true));

            User stored = await services.Users.GetUserById(kari.Id);
            Assert.Equal("Kari Nordmann", stored.Name);
            Assert.True(stored.IsSuperUser);
            // Two users: Kari and HentAdmin.
            Assert.Equal(2, (await services.Users.GetAllUsers()).Count);
            // The rights come back as a single CompanyUser, checked here for Kari's pickup role
            // and the admin's admin role.
            CompanyUser rights = await services.Users.GetOverallUserRights(kari.Id);
            Assert.True(rights.IsPickupUser);
            Assert.False(rights.IsCompanyAdmin);
            Assert.True((await services.Users.GetOverallUserRights(admin.Id)).IsCompanyAdmin);
            Assert.Equal(company.Id, Assert.Single(await services.Users.GetCompanyUsersByUserId(kari.Id)).CompanyId);
        }

        [Fact]
        public async Task RegistrationAndSignInRules()
        {
            await services.Register("Kari", "4791111111");
            // A second Kari with another mobile reuses the name, and so the derived email, and is
            // refused.
            var taken = await Assert.ThrowsAsync<ValidationFailureException>(() => services.Register("Kari", "4790000000"));
            Assert.Equal(ExceptionCodes.USER_REGISTRATION_USER_EXISTS, taken.Code);
            // A wrong password gives null rather than an exception.
            Assert.Null(await services.Users.GetByCredentials("4791111111", "wrong"));

            User smsUser = await services.Users.GetByMobileNumber("4792222222");
            // Registering on an SMS user's mobile completes that user: the id is the same and no
            // new user is added, so the count stays at 2.
            User completed = await services.Register("Ola", "4792222222");
            Assert.Equal(smsUser.Id, completed.Id);
            Assert.Equal(2, (await services.Users.GetAllUsers()).Count);
            Assert.Equal(smsUser.Id, (await services.Users.GetByEmailCredentials("ola@example.test", "secret")).Id);
        }
    }
}
