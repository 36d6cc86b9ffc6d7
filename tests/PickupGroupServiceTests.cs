/*
 * Checks that pickup groups keep a gapless order through additions, renames, reorders and deletes,
 * and that a post number offers only the active groups of companies serving it. xUnit builds a new
 * instance for each test, so every test gets its own TestServices and therefore its own empty
 * SQLite database. Companies made through AddCompany serve post number 0150.
 */
using Valsadex.Domain.Models;

namespace Valsadex.Services.Tests
{
    public class PickupGroupServiceTests
    {
        private readonly TestServices services = new TestServices();

        [Fact]
        public async Task GroupsKeepTheirOrderThroughChangesAndDeletes()
        {
            PickupGroup furniture = await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Furniture", IsActive = true });
            PickupGroup garden = await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Garden", IsActive = true });
            PickupGroup metal = await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Metal", IsActive = true });
            // On the empty database the third group added gets Order 3, so numbering starts at 1
            // and rises by one per add.
            Assert.Equal(3, metal.Order);

            metal.Name = "Scrap metal";
            await services.Groups.UpdatePickupGroup(metal);
            furniture.Order = 2;
            garden.Order = 1;
            // Only the two swapped groups are passed; Scrap metal keeps Order 3.
            await services.Groups.UpdateGroupOrder(new List<PickupGroup> { furniture, garden });
            // The listing follows Order (Garden 1, Furniture 2, Scrap metal 3) and shows the
            // rename saved by UpdatePickupGroup.
            Assert.Equal(new[] { "Garden", "Furniture", "Scrap metal" }, (await services.Groups.GetAllPickupGroup()).Select(g => g.Name));

            await services.Groups.DeletePickupGroupById(furniture.Id);
            // Deleting Furniture at Order 2 closes the gap: Scrap metal moves from 3 to 2, as the
            // stored copy confirms below.
            Assert.Equal(new[] { 1, 2 }, (await services.Groups.GetAllPickupGroup()).Select(g => g.Order));
            Assert.Equal(2, (await services.Groups.GetPickupGroupById(metal.Id)).Order);
        }

        [Fact]
        public async Task PostNumberOffersTheActiveGroupsOfItsCompanies()
        {
            var (company, offered, _) = await services.AddCompany("Hent", "4793333333");
            // An inactive group on a serving company must be left out.
            PickupGroup inactive = await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Old", IsActive = false });
            await services.Companies.AddGroupToCompany(company.Id, inactive.Id);
            var (elsewhere, sameGroup, _) = await services.AddCompany("Bring", "4794444444");
            PickupGroup garden = await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Garden", IsActive = true });
            await services.Companies.AddGroupToCompany(elsewhere.Id, garden.Id);
            // Far has no post number, so its active group must not be offered for 0150.
            Company far = await services.Companies.AddNewCompany(new Company { Name = "Far" });
            await services.Companies.AddGroupToCompany(far.Id, (await services.Groups.AddNewPickupGroup(new PickupGroup { Name = "Far", IsActive = true })).Id);

            var groups = await services.Groups.GetPickupGroupsByPostalNumber("0150");

            // Expected: both serving companies' active groups, in the order they were added.
            Assert.Equal(new[] { offered.Id, sameGroup.Id, garden.Id }, groups.Select(g => g.Id));
        }
    }
}
