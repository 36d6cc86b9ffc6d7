/*
 * Tests the back-office post number functions: adding, updating, reading by id and by kommune,
 * grouping, deleting, and replacing all rows from a CSV file.
 */
using Valsadex.Domain.Models;

namespace Valsadex.Services.Tests
{
    public class BackofficeServiceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with its own
        /// services.
        /// </summary>
        private readonly TestServices services = new TestServices();

        [Fact]
        public async Task PostNumbersAreRegisteredReadByKommuneUpdatedAndDeleted()
        {
            await services.Backoffice.AddNewPostNumber(new PostNumber { Postnummer = "0150", Poststed = "OSLO", KommuneNavn = "OSLO" });
            await services.Backoffice.AddNewPostNumber(new PostNumber { Postnummer = "5003", Poststed = "BERGEN", KommuneNavn = "BERGEN" });
            PostNumber bryn = new PostNumber { Postnummer = "0667", Poststed = "OSLO", KommuneNavn = "OSLO" };
            await services.Backoffice.AddNewPostNumber(bryn);

            bryn.Poststed = "BRYN";
            await services.Backoffice.UpdatePostNumber(bryn);
            Assert.Equal("BRYN", (await services.Backoffice.GetPostNumberById(bryn.Id)).Poststed);
            // Kommune names come back distinct and sorted: the two OSLO rows collapse into one,
            // and BERGEN, though added second, comes first.
            Assert.Equal(new[] { "BERGEN", "OSLO" }, await services.Backoffice.GetKommuneNavnGrouped());
            Assert.Equal(2, (await services.Backoffice.GetPostNumbersByKommuneNavn("OSLO")).Count);

            await services.Backoffice.DeletePostNumberById(bryn.Id);
            Assert.Equal(2, (await services.Backoffice.GetAllPostNumbers()).Count);
        }

        [Fact]
        public async Task PostNumbersAreReplacedByTheRowsOfTheCsvFile()
        {
            await services.Backoffice.AddNewPostNumber(new PostNumber { Postnummer = "9999", Poststed = "GONE" });
            // Before the file exists, the import is expected to throw and to leave the stored row
            // in place.
            await Assert.ThrowsAnyAsync<Exception>(() => services.Backoffice.UpdateAllPostNumbersFromFile());
            Assert.Equal("9999", Assert.Single(await services.Backoffice.GetAllPostNumbers()).Postnummer);
            // The blank middle line must be skipped; each other line maps to Postnummer, Poststed,
            // KommuneNummer, KommuneNavn and Kategori in that order.
            File.WriteAllLines(Path.Combine(services.Folder, "Postnummer.csv"), new[] { "0150,OSLO,0301,OSLO,G", "", "5003,BERGEN,4601,BERGEN,G" });

            await services.Backoffice.UpdateAllPostNumbersFromFile();

            var stored = (await services.Backoffice.GetAllPostNumbers()).OrderBy(p => p.Postnummer).ToList();
            // Row 9999 is gone, so a successful import replaces the stored rows rather than
            // merging with them.
            Assert.Equal(new[] { "0150", "5003" }, stored.Select(p => p.Postnummer));
            Assert.Equal(("BERGEN", "4601", "BERGEN", "G"), (stored[1].Poststed, stored[1].KommuneNummer, stored[1].KommuneNavn, stored[1].Kategori));
        }
    }
}
