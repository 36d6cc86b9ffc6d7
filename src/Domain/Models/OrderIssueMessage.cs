/*
 * A message reported on an order; reporting it also changes the order's status according to the
 * sender type.
 */
namespace Valsadex.Domain.Models
{
    public class OrderIssueMessage
    {
        public string Id { get; set; }
        public string? OrderId { get; set; }
        public string? SenderId { get; set; }
        public IssueMssageSenderType SenderType { get; set; }
        public string? Message { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
