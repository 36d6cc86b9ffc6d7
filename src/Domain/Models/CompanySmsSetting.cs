/*
 * A company's own SMS texts for picked-up and cancelled orders, which replace the defaults.
 */
namespace Valsadex.Domain.Models
{
    public class CompanySmsSetting
    {
        public string Id { get; set; }
        public string? CompanyId { get; set; }
        public string? PickedUp { get; set; }
        public string? Cancelled { get; set; }
    }
}
