/*
 * Hashes a string with SHA-1 after prefixing it with a salt read from settings, and returns the
 * hash as Base64, so equal inputs always give equal outputs.
 */
using System.Security.Cryptography;
using System.Text;
using Valsadex.Services.Util.Encryption;

namespace Valsadex.Services.Util
{
    public class Encryptor : IEncryptor
    {
        private byte[] salt;
        public Encryptor(EncryptionSettings encryptionSettings){
            // The salt is decoded once here and reused for every call.
            salt = Convert.FromBase64String(encryptionSettings.EncryptionSalt);
        }

        public string GetEncryptedString(string originalString)
        {
            var sha1 = SHA1.Create();
            // Encoding.Unicode is UTF-16, so each character adds two bytes before hashing.
            var bytes = Encoding.Unicode.GetBytes(originalString);
            var combinedBytes = new byte[salt.Length + bytes.Length];
            salt.CopyTo(combinedBytes, 0);
            bytes.CopyTo(combinedBytes, salt.Length);
            byte[] hash = sha1.ComputeHash(combinedBytes);
            return Convert.ToBase64String(hash);
        }
    }
}
