/*
 * A named category of pickups that companies serve and that orders belong to.
 */
namespace Valsadex.Domain.Models
{
    public class PickupGroup
    {
        public string Id { get; set; }
        public string? Name { get; set; }
        public int Order { get; set; }
        public bool IsActive { get; set; }
    }
}
