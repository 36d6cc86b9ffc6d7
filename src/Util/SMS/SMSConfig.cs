/*
 * Configuration for outgoing SMS: the sender name, the OTP prefix text, and default customer texts
 * for each order event.
 */
namespace Valsadex.Services.Util.SMS
{
    public class SMSConfig
    {
        public string SenderName { get; set; }
        public string OTPDescription { get; set; }
    }

    public class CustomerMessageDesriptionConfig
    {
        public string OrderCreated { get; set; }
        public string OrderPickedUp { get; set; }
        public string OrderCancelled { get; set; }
    }
}
