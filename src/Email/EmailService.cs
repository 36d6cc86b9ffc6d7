/*
 * Builds HTML emails about pickup orders and hands each one to an IEmailSender. The constructor
 * stores the sender name and address from the configuration and finds the template folder next to
 * the executing assembly. Each order method loads a named HTML template from that folder and fills
 * its {key} placeholders with HTML-encoded order values. It then decodes the order images into
 * byte-array attachments and passes all given users as receivers of a single EmailContent. The
 * test email attaches two fixed images instead.
 */
using Valsadex.Domain.Models;
using Valsadex.External.API;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace Valsadex.Services.Email
{
    public class EmailService
    {
        private IEmailSender emailSender;

        /// <summary>
        /// Stays empty if the assembly directory cannot be found. Path.Combine then returns just
        /// the template file name, which is resolved against the current directory.
        /// </summary>
        private string emailTemplatePath = string.Empty;
        private string senderName = string.Empty;
        private string senderEmail = string.Empty;

        public EmailService(EmailConfiguration configuration, IEmailSender emailSender)
        {
            this.senderEmail = configuration.SenderEmail;
            this.senderName = configuration.SenderName;
            this.emailSender = emailSender;
            this.SetPaths();

        }

        private void SetPaths()
        {
            // The templates are expected in Email/EmailTemplates under the folder that holds the
            // running assembly.
            string? assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (assemblyDirectory != null)
            {
                this.emailTemplatePath = Path.Combine(assemblyDirectory, "Email", "EmailTemplates");
            }
        }

        /// <summary>
        /// Fills the name, message and address placeholders and attaches every order image.
        /// </summary>
        public void SendOrderAssigned_ToSuperUsers(List<User> users, PickupOrder order, List<OrderImage> images)
        {
            var content = GetHtmlEmailContent("order-assigned-superuser");
            content = GetReplacedHtmlContent(content, "name", order.Name);
            content = GetReplacedHtmlContent(content, "message", order.Message);
            content = GetReplacedHtmlContent(content, "address", order.Address);

            this.emailSender.SendEmail(new EmailContent()
            {
                SenderName = this.senderName,
                SenderEmail = this.senderEmail,
                Attachments = GetImageContentInByteArray(images),
                Receivers = users,
                HtmlContent = content,
                Subject = EmailTitles.OrderAssignedToSuperUser
            });
        }

        /// <summary>
        /// Same steps as the super-user notice, but uses the company-admin template and subject.
        /// </summary>
        public void SendOrderAssigned_ToCompanyAdmin(List<User> users, PickupOrder order, List<OrderImage> images)
        {
            var content = GetHtmlEmailContent("order-assigned-companyAdmin");
            content = GetReplacedHtmlContent(content, "name", order.Name);
            content = GetReplacedHtmlContent(content, "message", order.Message);
            content = GetReplacedHtmlContent(content, "address", order.Address);

            this.emailSender.SendEmail(new EmailContent()
            {
                SenderName = this.senderName,
                SenderEmail = this.senderEmail,
                Attachments = GetImageContentInByteArray(images),
                Receivers = users,
                HtmlContent = content,
                Subject = EmailTitles.OrderAssignedToCompanyAdmin
            });
        }

        /// <summary>
        /// Adds the issueMessage placeholder to the usual three, so the recipients also get the
        /// issue text.
        /// </summary>
        public void SendCancelledByPickupUser_ToCompanyAdmin(List<User> users, PickupOrder order, List<OrderImage> images, string issueMessage)
        {
            var content = GetHtmlEmailContent("order-cancelled-by-pickupuser");
            content = GetReplacedHtmlContent(content, "name", order.Name);
            content = GetReplacedHtmlContent(content, "message", order.Message);
            content = GetReplacedHtmlContent(content, "address", order.Address);
            content = GetReplacedHtmlContent(content, "issueMessage", issueMessage);

            this.emailSender.SendEmail(new EmailContent()
            {
                SenderName = this.senderName,
                SenderEmail = this.senderEmail,
                Attachments = GetImageContentInByteArray(images),
                Receivers = users,
                HtmlContent = content,
                Subject = EmailTitles.OrderCancelledByPickupUser
            });
        }

        /// <summary>
        /// Same four placeholders as the pickup-user cancellation, but with the company-admin
        /// cancellation template and subject.
        /// </summary>
        public void SendCancelledByCompanyAdmin_ToSuperUser(List<User> users, PickupOrder order, List<OrderImage> images, string issueMessage)
        {
            var content = GetHtmlEmailContent("order-cancelled-by-companyAdmin");
            content = GetReplacedHtmlContent(content, "name", order.Name);
            content = GetReplacedHtmlContent(content, "message", order.Message);
            content = GetReplacedHtmlContent(content, "address", order.Address);
            content = GetReplacedHtmlContent(content, "issueMessage", issueMessage);

            this.emailSender.SendEmail(new EmailContent()
            {
                SenderName = this.senderName,
                SenderEmail = this.senderEmail,
                Attachments = GetImageContentInByteArray(images),
                Receivers = users,
                HtmlContent = content,
                Subject = EmailTitles.OrderCancelledByCompanyAdmin
            });
        }

        /// <summary>
        /// Sends the general template as it is, with no placeholder replacement. The single
        /// receiver is a User built from the given name and address.
        /// </summary>
        public void SendTestEmail(string name, string email)
        {
            var att2 = GetAttachment("test-attachment2.jpg");
            var att1 = GetAttachment("test-attachment1.jpg");

            var htmlContent = this.GetHtmlEmailContent("general-email");

            this.emailSender.SendEmail(new EmailContent()
            {
                SenderName = this.senderName,
                SenderEmail = this.senderEmail,
                Attachments = new List<byte[]>() { att2, att1 },
                Receivers = new List<User>
                {
                    new User
                    {
                        Name = name,
                        Email = email
                    }
                },
                HtmlContent = htmlContent,
                Subject = EmailTitles.TestEmail
            });
        }        

        /// <summary>
        /// A missing template returns an empty string instead of throwing. Replacement then changes
        /// nothing, so the email is still sent, with an empty body.
        /// </summary>
        private string GetHtmlEmailContent(string templateName)
        {
            string htmlemailTemplatePath = Path.Combine(this.emailTemplatePath, templateName + ".html");
            if (File.Exists(htmlemailTemplatePath))
            {
                return File.ReadAllText(htmlemailTemplatePath);
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike templates, a missing test image is not checked for, so File.ReadAllBytes throws.
        /// </summary>
        private byte[] GetAttachment(string attachmentName)
        {
            return File.ReadAllBytes(Path.Combine(this.emailTemplatePath, "test-images", attachmentName));
        }

        private string GetReplacedHtmlContent(string htmlContent, string key, string value)
        {
            // Replaces every occurrence of {key}. The value is HTML-encoded first, so {name} set
            // to "Tom & Co" becomes "Tom &amp; Co" in the markup.
            return htmlContent.Replace("{" + key + "}", WebUtility.HtmlEncode(value));
        }

        private List<byte[]> GetImageContentInByteArray(List<OrderImage> images)
        {
            List<byte[]> imagesAsByteArray = new List<byte[]>();
            foreach (var image in images)
            {                
                // Takes the second piece after splitting on comma-plus-space. For example,
                // "prefix, AAAA" yields "AAAA". A string without that separator makes index 1
                // throw.
                var base64Content = image.ImageBase64.Split(", ")[1];
                // Text that is not valid base64 throws FormatException, which stops the whole
                // send.
                byte[] content = Convert.FromBase64String(base64Content);
                imagesAsByteArray.Add(content);
            }

            return imagesAsByteArray;
        }
    }

    /// <summary>
    /// The subject line for each kind of message. Each send method reads exactly one of these.
    /// </summary>
    public static class EmailTitles
    {
        public static string TestEmail = "Test email from returapp";
        public static string OrderAssignedToSuperUser = "Ny hentemelding lagt til superbruker";
        public static string OrderAssignedToCompanyAdmin = "Ny hentemelding lagt til ditt firma";
        public static string OrderCancelledByPickupUser = "Order cancelled by pickup user";
        public static string OrderCancelledByCompanyAdmin = "Order cancelled by company admin";
    }
}
