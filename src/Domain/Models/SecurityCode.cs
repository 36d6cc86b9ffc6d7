/*
 * A one-time numeric code for a mobile number, valid until Expiry.
 */
namespace Valsadex.Domain.Models
{
    public class SecurityCode
    {
        public string Id { get; set; }
        public string? Mobile { get; set; }
        public int OTP { get; set; }
        public DateTime Expiry { get; set; }
    }
}
