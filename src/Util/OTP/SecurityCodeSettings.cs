/*
 * Settings for one-time codes: their length in characters and their lifetime in minutes.
 */
namespace Valsadex.Services.Util.OTP
{
    public class SecurityCodeSettings
    {
        public int NumberOfCharacters { get; set; }
        public int ExpiryMinutes { get; set; }
    }
}
