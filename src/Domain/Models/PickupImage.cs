/*
 * An image uploaded for an order during pickup, with the uploader's id.
 */
namespace Valsadex.Domain.Models
{
    public class PickupImage
    {
        public string Id { get; set; }
        public string? OrderId { get; set; }
        public string? UploadedBy { get; set; }
        public string? ImageBase64 { get; set; }
    }
}
