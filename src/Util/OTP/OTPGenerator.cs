/*
 * Builds a one-time security code for a mobile number with a random number of a set digit count
 * and an expiry a set number of minutes from now.
 */
using System.Security.Cryptography;
using Valsadex.Domain.Models;

namespace Valsadex.Services.Util.OTP
{
    public class OTPGenerator
    {
        private SecurityCodeSettings securityCodeSettings;

        public OTPGenerator(SecurityCodeSettings settings)
        { 
            this.securityCodeSettings = settings;
        }

        public SecurityCode GetGeneratedCode(string mobileNumber)
        {
            SecurityCode securityCode = new SecurityCode() { Mobile = mobileNumber };
            securityCode.OTP = this.GetGenratedNumber(this.securityCodeSettings.NumberOfCharacters);
            // DateTime.Now is local time, so the expiry is in server-local time.
            securityCode.Expiry = DateTime.Now.AddMinutes(securityCodeSettings.ExpiryMinutes);
            return securityCode;
        }

        /// <summary>
        /// min becomes 10 to the power characters minus one and max ten times that; GetInt32
        /// excludes max, so for 4 the result lies in 1000 to 9999, always 4 digits. A count of 0 or
        /// 1 gives 1 to 9.
        /// </summary>
        private int GetGenratedNumber(int characters)
        {
            int min = 1;
            for (int i = 0; i < characters - 1; i++)
            {
                min = min * 10;
            }
            int max = min * 10;
            return RandomNumberGenerator.GetInt32(min, max);
        }
    }
}
