/*
 * A user's membership in a company, with admin rights and pickup-user rights.
 */
namespace Valsadex.Domain.Models
{
    public class CompanyUser
    {
        public string Id { get; set; }
        public string? CompanyId { get; set; }
        public string? UserId { get; set; }
        public bool IsCompanyAdmin { get; set; }
        public bool IsPickupUser { get; set; }
    }
}
