/*
 * One text message: recipient number, text and sender name.
 */
namespace Valsadex.External.API
{
    public class SMSMessage
    {
        public string? Recipient { get; set; }
        public string? Message { get; set; }
        public string? Sender { get; set; }
    }
}
