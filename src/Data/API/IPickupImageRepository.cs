/*
 * Pickup image storage contract with only the shared repository calls.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IPickupImageRepository : IRepository<PickupImage>
    {
    }
}
