using System.Security.Cryptography;
using System.Text;
using Valsadex.Services.Util.Encryption;

namespace Valsadex.Services.Util
{
    /// <summary>
    /// Salted SHA1 hash, not reversible; the same input and salt always give the same Base64
    /// result.
    /// </summary>
    public class Encryptor : IEncryptor
    {
        private byte[] salt;
        public Encryptor(EncryptionSettings encryptionSettings){
            string base64Encoded = encryptionSettings.EncryptionSalt;
            // Salt must be valid Base64, otherwise construction throws FormatException.
            salt = System.Convert.FromBase64String(base64Encoded);
        }

        public string GetEncryptedString(string originalString)
        {
            var sha1 = SHA1.Create();
            // UTF-16 bytes after the salt; changing encoding or order stops stored hashes
            // matching.
            var bytes = Encoding.Unicode.GetBytes(originalString);
            var combinedBytes = new byte[salt.Length + bytes.Length];
            salt.CopyTo(combinedBytes, 0);
            bytes.CopyTo(combinedBytes, salt.Length);
            byte[] hash = sha1.ComputeHash(combinedBytes);
            string base64 = Convert.ToBase64String(hash);
            return base64;
        }
    }
}
