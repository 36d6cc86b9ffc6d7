/*
 * Joins a member's name, email and mobile with the company rights of that membership.
 */
namespace Valsadex.Domain.Models.DTO
{
    public class CompanyUserDetail
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? Mobile { get; set; }
        public bool IsCompanyAdmin { get; set; }
        public bool IsPickupUser { get; set; }
        public string? CompanyUserId { get; set; }
    }
}
