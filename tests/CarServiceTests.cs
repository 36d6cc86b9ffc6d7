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
            Assert.Equal(2, (await services.Cars.GetAllByColor("blue")).Count);

            await services.Cars.DeleteById(red.Id);
            Assert.Null(await services.Cars.GetById(red.Id));
        }
    }
}
