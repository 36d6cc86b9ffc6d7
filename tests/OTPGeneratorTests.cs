/*
 * Checks that a generated code has the set number of digits and the set lifetime.
 */
using Valsadex.Services.Util.OTP;

namespace Valsadex.Services.Tests
{
    public class OTPGeneratorTests
    {
        [Fact]
        public void CodeHasTheSetNumberOfDigitsAndExpiresAfterTheSetMinutes()
        {
            var generator = new OTPGenerator(new SecurityCodeSettings { NumberOfCharacters = 6, ExpiryMinutes = 10 });

            DateTime before = DateTime.Now;
            var code = generator.GetGeneratedCode("4790000000");

            Assert.Equal("4790000000", code.Mobile);
            // An int prints without leading zeros, so six characters means a value from 100000 to
            // 999999.
            Assert.Equal(6, code.OTP.ToString().Length);
            Assert.InRange(code.Expiry, before.AddMinutes(10), DateTime.Now.AddMinutes(10));
        }
    }
}
