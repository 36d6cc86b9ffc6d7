/*
 * Holds the salt string configured for encryption.
 */
namespace Valsadex.Services.Util
{
    public class EncryptionSettings
    {
        public string EncryptionSalt { get; set; }
    }
}
