/*
 * A stored company, identified by its Id and shown by its name.
 */
namespace Valsadex.Domain.Models
{
    public class Company
    {
        public string Id { get; set; }
        public string? Name { get; set; }
    }
}
