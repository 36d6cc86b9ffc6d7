/*
 * Contract for post numbers, looked up by KommuneNavn, or listing each distinct KommuneNavn in
 * order.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface IPostNumberRepository : IRepository<PostNumber>
    {
        Task<List<PostNumber>> GetAllByKummuneNavn(string kommuneNavn);

        Task<List<string>> GetAllOrderedKummuneNavn();
    }
}
