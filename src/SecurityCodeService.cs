/*
 * Issues and checks one-time codes tied to a mobile number. SendOTP generates a code, stores it
 * for that number and texts it. IsValidOTP later reads the stored code back by the same number and
 * compares it.
 */
using Valsadex.Domain.Models;
using Valsadex.Services.Interfaces;
using Valsadex.Services.Util.OTP;
using Valsadex.Services.Util.SMS;

namespace Valsadex.Services
{
    public class SecurityCodeService : BaseService
    {
        private SecurityCodeSettings securityCodeSettings;
        private readonly SMSService smsService;

        public SecurityCodeService(IRepositoryFactory factory, SecurityCodeSettings settings, SMSService smsService): base(factory) {
            securityCodeSettings = settings;
            this.smsService = smsService;
        }

        public async Task SendOTP(string mobileNumber)
        {
            OTPGenerator otpGenerator = new OTPGenerator(securityCodeSettings);
            SecurityCode securityCode = otpGenerator.GetGeneratedCode(mobileNumber);
            // The code is saved before the text goes out, so the code a user receives can already
            // be read back by IsValidOTP.
            await RepositoryFactory.SecurityCodeRespository.CreateOrUpdateByMobile(securityCode);
           this.smsService.SendOTP(mobileNumber, securityCode.OTP);
        }

        public async Task<bool> IsValidOTP(string mobileNumber, int otp)
        {
            SecurityCode securityCode = await RepositoryFactory.SecurityCodeRespository.GetSecurityCodeByMobile(mobileNumber);
            // The value must match and the expiry must be later than the current UTC time; a code
            // checked exactly at its expiry fails.
            return securityCode.OTP.Equals(otp) && securityCode.Expiry > DateTime.Now.ToUniversalTime();
        }

    }
}
