/*
 * Pairs a group id with a post number as matching criteria.
 */
namespace Valsadex.Services.Models
{
    public class CompanyMatchCriteria
    {
        public string GroupId { get; set; }
        public string PostNumber { get; set; }
    }
}
