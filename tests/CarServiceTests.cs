/*
 * Tests the car service's operations on stored cars and its test email.
 */
using Valsadex.Domain.Models;

namespace Valsadex.Services.Tests
{
    public class CarServiceTests
    {
        private readonly TestServices services = new TestServices();

        [Fact]
        public async Task CarsAreAddedFoundByColorUpdatedAndDeleted()
        {
            Car red = new Car { Color = "red" };
            await services.Cars.Add(red);
            await services.Cars.Add(new List<Car> { new Car { Color = "red" }, new Car { Color = "blue" } });

            red.Color = "blue";
            await services.Cars.Update(red);
            Assert.Equal("blue", (await services.Cars.GetById(red.Id)).Color);
            // Two cars are blue: the updated one and the blue car from the list.
            Assert.Equal(2, (await services.Cars.GetAllByColor("blue")).Count);

            await services.Cars.DeleteById(red.Id);
            // After deletion, GetById gives null rather than throwing.
            Assert.Null(await services.Cars.GetById(red.Id));
        }

        [Fact]
        public async Task TestEmailGoesOutWithTwoAttachments()
        {
            services.Cars.SendEmail("Kari", "kari@example.test");

            string mail = Assert.Single(await services.Mails(1));
            // The To header puts the quoted display name before the address.
            Assert.Contains("To: \"Kari\" <kari@example.test>", mail);
            Assert.Contains("Subject: Test email from returapp", mail);
            // Splitting on the image content type leaves one more piece than there are image
            // parts, so two attachments give three pieces.
            Assert.Equal(2, mail.Split("Content-Type: image/jpeg").Length - 1);
        }
    }
}
