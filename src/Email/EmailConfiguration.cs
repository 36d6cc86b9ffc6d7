/*
 * Plain settings holding a sender name and sender email address.
 */
namespace Valsadex.Services.Email
{
    public class EmailConfiguration
    {
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
    }
}
