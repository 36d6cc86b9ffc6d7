/*
 * Keeps pickup groups in a numbered display order that has no gaps. New groups go at the end, and
 * deleting a group closes its gap. Groups can also be listed for a postal number by going from
 * post number to companies to their active groups.
 */
using Valsadex.Data.API.Models;
using Valsadex.Domain.Models;
using Valsadex.Services.Interfaces;

namespace Valsadex.Services
{
    public class PickupGroupService : BaseService
    {
        public PickupGroupService(IRepositoryFactory repositoryFactory) : base(repositoryFactory) {}  

        /// <summary>
        /// Appends the group after the current last one. For example, if the highest order is 4,
        /// the new group gets 5.
        /// </summary>
        public async Task<PickupGroup> AddNewPickupGroup(PickupGroup pickupGroup) {
            int lastOder = await RepositoryFactory.PickupGroupRepository.GetLastPickupGroupOrder();
            pickupGroup.Order = lastOder + 1;   
            return await RepositoryFactory.PickupGroupRepository.Add(pickupGroup);
        }

        public Task<PickupGroup> GetPickupGroupById(string id) { return RepositoryFactory.PickupGroupRepository.GetById(id); }

        public Task<List<PickupGroup>> GetAllPickupGroup() {
            return RepositoryFactory.PickupGroupRepository.GetAll();
        }

        /// <summary>
        /// Resolves the post number to the companies that serve it, then to their group ids. Only
        /// active groups are returned.
        /// </summary>
        public async Task<List<PickupGroup>> GetPickupGroupsByPostalNumber(string postNumber)
        {
            List<CompanyPostNumber> companyPostNumbers = await RepositoryFactory.CompanyPostNumberRepository.GetAllByCompanyPostNumber(postNumber);
            IEnumerable<string> companyIds = companyPostNumbers.Select(c => c.CompanyId).Distinct();
          
            List<string> groupIds = await RepositoryFactory.CompanyPickupGroupRepository.GetGroupsIdsByCompanyIds(companyIds);

            return await RepositoryFactory.PickupGroupRepository.GetActiveGroupsByIDs(groupIds);
        }

        public Task UpdatePickupGroup(PickupGroup pickupGroup) { return RepositoryFactory.PickupGroupRepository.Update(pickupGroup); }

        /// <summary>
        /// The group is read before deletion so its order number is still known. Each later group
        /// then moves up by one; for example, deleting 3 from 1 to 5 turns 4 and 5 into 3 and 4.
        /// </summary>
        public async Task DeletePickupGroupById(string id) {
            PickupGroup toBeDeleted = await RepositoryFactory.PickupGroupRepository.GetById(id);
            await RepositoryFactory.PickupGroupRepository.DeleteById(id);
            List<PickupGroup> groupsAfterDeleted = await RepositoryFactory.PickupGroupRepository.GetOrderGreaterThan(toBeDeleted.Order);
            foreach (var group in groupsAfterDeleted)
            {
                group.Order -= 1;
            }
            // The shifted orders are written back in one batch call.
            await RepositoryFactory.PickupGroupRepository.UpdateGroupOrder(groupsAfterDeleted);
        }

        public Task UpdateGroupOrder(List<PickupGroup> pickupGroups)
        {
            return RepositoryFactory.PickupGroupRepository.UpdateGroupOrder(pickupGroups);
        }
    }
}
