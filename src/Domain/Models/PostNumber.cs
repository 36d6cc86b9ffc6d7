/*
 * A post number row; the CSV import fills these five fields in column order.
 */
namespace Valsadex.Domain.Models
{
    public class PostNumber
    {
        public string Id { get; set; }
        public string? Postnummer { get; set; }
        public string? Poststed { get; set; }
        public string? KommuneNummer { get; set; }
        public string? KommuneNavn { get; set; }
        public string? Kategori { get; set; }
    }
}
