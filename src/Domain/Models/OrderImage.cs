/*
 * An image of an order, kept as a base64 data URL string.
 */
namespace Valsadex.Domain.Models
{
    public class OrderImage
    {
        public string Id { get; set; }
        public string? OrderId { get; set; }
        public string? ImageBase64 { get; set; }
    }
}
