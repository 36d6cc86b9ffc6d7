/*
 * Records one change of an order's status as a single entry, using the factory's order log
 * repository.
 */
using Valsadex.Domain.Models;
using Valsadex.Services.Interfaces;
using System;
using System.Threading.Tasks;

namespace Valsadex.Services.BusinessUtil
{
    internal class OrderLogUtil
    {
        private IRepositoryFactory repositoryFactory;

        public OrderLogUtil(IRepositoryFactory factory)
        {
            this.repositoryFactory = factory;
        }

        /// <summary>
        /// Stores who moved which order from one status to another. The only work is the awaited
        /// add; nothing is validated or returned.
        /// </summary>
        public async Task AddLog(string orderId, string userId, PickupOrderStatus fromStatus, PickupOrderStatus toStaus)
        {
            await this.repositoryFactory.OrderLogRepository.Add(new OrderLog()
            {
                PickupOrderId = orderId,
                UserId = userId,
                FromStatus = fromStatus,
                ToStatus = toStaus
            });
        }
    }
}
