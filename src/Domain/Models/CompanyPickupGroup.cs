/*
 * Links a company to a pickup group that it serves.
 */
namespace Valsadex.Domain.Models
{
    public class CompanyPickupGroup
    {
        public string Id { get; set; }
        public string? CompanyId { get; set; }
        public string? GroupId { get; set; }
    }
}
