using Valsadex.Domain.Models;

namespace Valsadex.Services.Tests
{
    public class BackofficeServiceTests
    {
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
            Assert.Equal(new[] { "BERGEN", "OSLO" }, await services.Backoffice.GetKommuneNavnGrouped());
            Assert.Equal(2, (await services.Backoffice.GetPostNumbersByKommuneNavn("OSLO")).Count);

            await services.Backoffice.DeletePostNumberById(bryn.Id);
            Assert.Equal(2, (await services.Backoffice.GetAllPostNumbers()).Count);
        }
    }
}
