/*
 * A stored person who logs in by mobile or email with a password; the flags mark registered, super
 * and SMS users.
 */
namespace Valsadex.Domain.Models
{
    public class User
    {
        public string Id { get; set; }
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? Mobile { get; set; }
        public string? Password { get; set; }
        public bool IsUser { get; set; }
        public bool IsSuperUser { get; set; }
        public bool IsSMSUser { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
