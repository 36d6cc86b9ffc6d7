/*
 * Sends one text message described by an SMSMessage.
 */
namespace Valsadex.External.API
{
    public interface ISMSSender
    {
        void SendSMS(SMSMessage message);
    }
}
