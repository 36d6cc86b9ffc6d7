/*
 * Sends one prepared mail; SmtpEmailSender implements it over SMTP.
 */
namespace Valsadex.External.API
{
    public interface IEmailSender
    {
        void SendEmail(EmailContent content);
    }
}
