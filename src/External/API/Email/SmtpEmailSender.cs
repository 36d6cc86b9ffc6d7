using System.Net.Mail;

namespace Valsadex.External.API.Email
{
    /// <summary>
    /// Sends each EmailContent as one HTML mail to all its receivers through the given SmtpClient:
    /// an SMTP host, or a pickup folder that gets one .eml file a mail.
    /// </summary>
    public class SmtpEmailSender : IEmailSender
    {
        private readonly SmtpClient smtpClient;

        public SmtpEmailSender(SmtpClient smtpClient)
        {
            this.smtpClient = smtpClient;
        }

        public void SendEmail(EmailContent content)
        {
            using MailMessage mail = new MailMessage
            {
                From = new MailAddress(content.SenderEmail, content.SenderName),
                Subject = content.Subject,
                Body = content.HtmlContent,
                IsBodyHtml = true
            };
            foreach (var receiver in content.Receivers)
            {
                mail.To.Add(new MailAddress(receiver.Email, receiver.Name));
            }
            for (int i = 0; i < content.Attachments.Count; i++)
            {
                mail.Attachments.Add(new Attachment(new MemoryStream(content.Attachments[i]), "attachment" + (i + 1) + ".jpg", "image/jpeg"));
            }
            lock (smtpClient)
            {
                smtpClient.Send(mail);
            }
        }
    }
}
