using System.Security.Cryptography;
using System.Text;

namespace POS.Encryptation
{
    /// <summary>
    /// Encrypts text for the backup file and the receipt's QR code: AES with a key derived from
    /// the given key text (SHA-256), a fresh IV in front of the cipher text, all in base 64.
    /// </summary>
    public static class Encryptation
    {
        public static string Encrypt(this string plainText, string key)
        {
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            aes.GenerateIV();
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? ""), aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
        }

        /// <summary>
        /// Text that the key does not open gives an empty string.
        /// </summary>
        public static string Decrypt(this string cipherText, string key)
        {
            var data = Convert.FromBase64String(cipherText);
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            try
            {
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}
