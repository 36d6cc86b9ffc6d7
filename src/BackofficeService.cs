using Valsadex.Domain.Models;
using Valsadex.Services.Interfaces;
using System.Net;

namespace Valsadex.Services
{
    public class BackofficeService : BaseService
    {
        private readonly string postNumberFileUrl;

        public BackofficeService(IRepositoryFactory factory, string postNumberFileUrl = "https://files.example/postnummer/Postnummer.csv") : base(factory)
        {
            this.postNumberFileUrl = postNumberFileUrl;
        }

        public Task AddNewPostNumber(PostNumber postNumber)
        {
            return RepositoryFactory.PostNumberRepository.Add(postNumber);
        }

        public Task<PostNumber> GetPostNumberById(string id)
        {
            return RepositoryFactory.PostNumberRepository.GetById(id);
        }

        public Task<List<PostNumber>> GetAllPostNumbers()
        {
            return RepositoryFactory.PostNumberRepository.GetAll();
        }

        public Task<List<PostNumber>> GetPostNumbersByKommuneNavn(string kommuneNavn)
        {
            return RepositoryFactory.PostNumberRepository.GetAllByKummuneNavn(kommuneNavn);
        }

        public Task<List<string>> GetKommuneNavnGrouped()
        {
            return RepositoryFactory.PostNumberRepository.GetAllOrderedKummuneNavn();
        }


        public Task UpdatePostNumber(PostNumber postNumber)
        {
            return RepositoryFactory.PostNumberRepository.Update(postNumber);
        }

        public Task DeletePostNumberById(string id)
        {
            return RepositoryFactory.PostNumberRepository.DeleteById(id);
        }

        /// <summary>
        /// Replaces every stored post number with the rows of the downloaded CSV. The existing
        /// records are deleted one by one once the whole file is read, so if the request or parsing
        /// throws, they stay.
        /// </summary>
        public async Task UpdateAllPostNumbersFromFile()
        {
            // The response and its stream are released when the method ends, also when reading throws.
            var request = WebRequest.Create(postNumberFileUrl);
            using var response = request.GetResponse();
            using StreamReader reader = new StreamReader(response.GetResponseStream());
            var posts = new List<PostNumber>();
            string? line;
            // Every line of five or more fields becomes a record, including a header line if the file has one.
            while ((line = reader.ReadLine()) != null)
            {
                // Plain comma split: a field that itself contains a comma shifts the later
                // columns; a blank line or one with fewer than five fields is skipped.
                string[] values = line.Split(',');
                if (values.Length < 5)
                {
                    continue;
                }
                var postnr = new PostNumber();
                postnr.Postnummer = values[0];
                postnr.Poststed = values[1];
                postnr.KommuneNummer = values[2];
                postnr.KommuneNavn = values[3];
                postnr.Kategori = values[4];
                posts.Add(postnr);
            }
            reader.Dispose();

            // All parsed rows are written in one call after the whole file is read, so nothing is
            // deleted or stored until the download completes.
            var current = await RepositoryFactory.PostNumberRepository.GetAll();
            foreach (var postNumber in current)
            {
                await RepositoryFactory.PostNumberRepository.DeleteById(postNumber.Id);
            }
            await RepositoryFactory.PostNumberRepository.Add(posts);
        }
    }

}
