/*
 * Everything for one outgoing mail: sender, subject, HTML body, receivers taken from User records,
 * and raw attachment bytes.
 */
using Valsadex.Domain.Models;

namespace Valsadex.External.API
{
    public class EmailContent
    {
        public string? SenderName { get; set; }
        public string? SenderEmail { get; set; }
        public List<byte[]> Attachments { get; set; } = new List<byte[]>();
        public List<User> Receivers { get; set; } = new List<User>();
        public string? HtmlContent { get; set; }
        public string? Subject { get; set; }
    }
}
