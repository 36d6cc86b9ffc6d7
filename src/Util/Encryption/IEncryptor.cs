/*
 * Contract for turning a string into its encrypted string form.
 */
namespace Valsadex.Services.Util.Encryption
{
    public interface IEncryptor
    {
        public string GetEncryptedString(string originalString);
    }
}
