/*
 * A stored car with a color; the car service finds cars by their color.
 */
namespace Valsadex.Domain.Models
{
    public class Car
    {
        public string Id { get; set; }
        public string? Color { get; set; }
    }
}
