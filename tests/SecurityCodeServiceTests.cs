/*
 * Checks SMS one-time codes: a code read back from the SMS file validates for its own number, a
 * different code fails, another number accepts it only if both codes happen to match, and an
 * expired code fails.
 */
namespace Valsadex.Services.Tests
{
    public class SecurityCodeServiceTests
    {
        [Fact]
        public async Task CodeSentBySmsIsValid()
        {
            var services = new TestServices();
            await services.Codes.SendOTP("4791111111");

            // Each line in the SMS file holds fields split by " | ": the number in field 1 and the
            // message, which begins with the "Code: " prefix, in field 2.
            string[] sms = (await services.Sms(1)).Single().Split(" | ");
            int code = int.Parse(sms[2].Split("Code: ")[1]);

            Assert.Equal("4791111111", sms[1]);
            Assert.True(await services.Codes.IsValidOTP("4791111111", code));
            // 999999 wraps to 100000 so the wrong code still has six digits.
            Assert.False(await services.Codes.IsValidOTP("4791111111", code == 999999 ? 100000 : code + 1));
        }

        [Fact]
        public async Task CodeIsValidOnlyForItsOwnNumberAndBeforeItExpires()
        {
            var services = new TestServices();
            await services.Codes.SendOTP("4791111111");
            await services.Codes.SendOTP("4792222222");
            int[] codes = (await services.Sms(2)).Select(line => int.Parse(line.Split("Code: ")[1])).ToArray();
            // Two random codes can coincide, so the expected result follows whether they are
            // equal.
            Assert.Equal(codes[0] == codes[1], await services.Codes.IsValidOTP("4792222222", codes[0]));

            // A negative expiry makes the code expired as soon as it is sent.
            var expired = new TestServices(codeExpiryMinutes: -1);
            await expired.Codes.SendOTP("4791111111");
            int code = int.Parse((await expired.Sms(1)).Single().Split("Code: ")[1]);
            Assert.False(await expired.Codes.IsValidOTP("4791111111", code));
        }
    }
}
