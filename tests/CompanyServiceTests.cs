/*
 * Tests the company service: companies, their members and rights, post numbers, pickup groups,
 * matching companies to an order's group and post number, and the rules that block adding or
 * removing a member. The AddCompany helper sets up a company that serves its own group and post
 * number 0150 and that already has an admin member.
 */
using Valsadex.Common.Exceptions;
using Valsadex.Common.Exceptions.Validation;
using Valsadex.Domain.Models;
using Valsadex.Services.Models;

namespace Valsadex.Services.Tests
{
    public class CompanyServiceTests
    {
        private readonly TestServices services = new TestServices();

        [Fact]
        public async Task CompaniesAreAddedUpdatedAndRead()
        {
            Company first = await services.Companies.AddNewCompany(new Company { Name = "Hent" });
            await services.Companies.AddNewCompany(new Company { Name = "Bring" });

            first.Name = "Hent AS";
            await services.Companies.UpdateCompany(first);

            Assert.Equal("Hent AS", (await services.Companies.GetById(first.Id)).Name);
            // The names are sorted first, so the check does not depend on the order in which
            // GetAllCompanies returns them.
            Assert.Equal(new[] { "Bring", "Hent AS" }, (await services.Companies.GetAllCompanies()).Select(c => c.Name).OrderBy(n => n));
        }

        [Fact]
        public async Task MembersAreAddedGivenRightsAndRemoved()
        {
            Company company = await services.Companies.AddNewCompany(new Company { Name = "Hent" });
            User kari = await services.Register("Kari", "4791111111");
            User ola = await services.Register("Ola", "4792222222");
            // Both registered users count as outside a company that has no members yet.
            Assert.Equal(2, (await services.Companies.GetUsersNotInCompany(company.Id)).Count);

            // The returned detail joins the user's name with the membership rights just set.
            var detail = await services.Companies.AddUserToCompany(new CompanyUser { CompanyId = company.Id, UserId = kari.Id, IsCompanyAdmin = true });
            await services.Companies.AddUserToCompany(new CompanyUser { CompanyId = company.Id, UserId = ola.Id });
            Assert.Equal("Kari", detail.Name);
            Assert.True(detail.IsCompanyAdmin);

            Assert.True(await services.Companies.ChangePickupUserRights(company.Id, ola.Id, true));
            // Both right changes report true; removing admin rights leaves the first user a member
            // without those rights.
            Assert.True(await services.Companies.ChangeAdminRights(company.Id, kari.Id, false));
            Assert.True((await services.Companies.GetCompanyUserRights(company.Id, ola.Id)).IsPickupUser);
            // With admin rights removed, the first user administers no company; the second user,
            // now a pickup user, serves exactly one.
            Assert.Empty(await services.Companies.GetCompanyUsersByAdminUser(kari.Id));
            Assert.Single(await services.Companies.GetCompanyUsersByPickupUser(ola.Id));
            var members = await services.Companies.GetCompanyUsers(company.Id);
            // Sorted by name, the members show pickup rights false then true, which matches the
            // two changes above.
            Assert.Equal(new[] { false, true }, members.OrderBy(m => m.Name).Select(m => m.IsPickupUser));

            Assert.True(await services.Companies.RemoveUserFromCompany(company.Id, ola.Id));
            // After removal, the second user is again the only one outside the company.
            Assert.Equal(ola.Id, Assert.Single(await services.Companies.GetUsersNotInCompany(company.Id)).Id);
        }

        [Fact]
        public async Task PostNumbersAreLinkedCountedAndDeleted()
        {
            Company company = await services.Companies.AddNewCompany(new Company { Name = "Hent" });
            // The returned links carry their new Ids, and one of these is used below to delete a
            // link.
            var added = await services.Companies.AddCompanyPostNumber(company.Id, new List<CompanyPostNumber> { new CompanyPostNumber { PostNumber = "0150" }, new CompanyPostNumber { PostNumber = "0151" } });

            Assert.Equal(2, (await services.Companies.GetCompanyPostNumbersByCompanyId(company.Id)).Count);
            Assert.True(await services.Companies.DeleteCompanyPostNumberByID(added[0].Id));
            // Two links minus the deleted one leave a count of 1.
            Assert.Equal(1, await services.Companies.GetCompanyPostNumbersCountByCompanyId(company.Id));
        }

        [Fact]
        public async Task PickupGroupsAreLinkedCountedAndRemoved()
        {
            Company company = await services.Companies.AddNewCompany(new Company { Name = "Hent" });
            // The group id is stored on the link as passed, as the GroupId check below shows.
            await services.Companies.AddGroupToCompany(company.Id, "furniture");
            CompanyPickupGroup link = await services.Companies.AddGroupToCompany(company.Id, "garden");
            Assert.Equal("garden", link.GroupId);
            Assert.Equal(2, (await services.Companies.GetCompanyPickupGroups(company.Id)).Count);

            await services.Companies.RemovePickupGroupFromCompany(company.Id, "furniture");
            // Removal goes by company id and group id and leaves one of the two links.
            Assert.Equal(1, await services.Companies.GetGroupCount(company.Id));
        }

        [Fact]
        public async Task MatchingKeepsOnlyCompaniesServingBothGroupAndPostNumber()
        {
            // The company from AddCompany serves both its group and post number 0150; each of the
            // other two companies serves only one of them.
            var (both, group, _) = await services.AddCompany("Hent", "4793333333");
            Company groupOnly = await services.Companies.AddNewCompany(new Company { Name = "Bring" });
            await services.Companies.AddGroupToCompany(groupOnly.Id, group.Id);
            Company postOnly = await services.Companies.AddNewCompany(new Company { Name = "Kjør" });
            await services.Companies.AddCompanyPostNumber(postOnly.Id, new List<CompanyPostNumber> { new CompanyPostNumber { PostNumber = "0150" } });

            var matches = await services.Companies.GetAllByMatchCriteria(new CompanyMatchCriteria { GroupId = group.Id, PostNumber = "0150" });

            // A match needs both the group and the post number, so only the first company
            // qualifies.
            Assert.Equal(both.Id, Assert.Single(matches).Id);
        }

        [Fact]
        public async Task MembershipRules()
        {
            var (company, _, admin) = await services.AddCompany("Hent", "4793333333");
            // The company's admin is already a member, so adding the same user again fails with
            // COMPANY_USER_EXISTS.
            var twice = await Assert.ThrowsAsync<ValidationFailureException>(() => services.Companies.AddUserToCompany(new CompanyUser { CompanyId = company.Id, UserId = admin.Id }));
            Assert.Equal(ExceptionCodes.COMPANY_USER_EXISTS, twice.Code);

            PickupRoute route = await services.Routes.AddNew(new PickupRoute { Description = "Monday", Driver = admin.Id }, company.Id);
            // A member who drives a route that is not completed cannot be removed.
            var driving = await Assert.ThrowsAsync<ValidationFailureException>(() => services.Companies.RemoveUserFromCompany(company.Id, admin.Id));
            Assert.Equal(ExceptionCodes.REMOVE_COMPANY_USER_HAS_ROUTE, driving.Code);

            route.Status = PickupRouteStatus.Completed;
            await services.Routes.UpdatePickupRoute(route, company.Id, route.Id);
            // Once the route is Completed, the same removal succeeds.
            Assert.True(await services.Companies.RemoveUserFromCompany(company.Id, admin.Id));
        }
    }
}
