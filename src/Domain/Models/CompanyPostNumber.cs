/*
 * Links a company to a post number code that it serves.
 */
namespace Valsadex.Domain.Models
{
    public class CompanyPostNumber
    {
        public string Id { get; set; }
        public string? CompanyId { get; set; }
        public string? PostNumber { get; set; }
    }
}
