using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity
{
    /// <summary>
    /// Basic encrypt/decrypt AES encoder,
    /// it derives the key and IV from a password, so the same input always gives the same text.
    /// </summary>
    public static class AES
    {
        /// <summary>
        /// Encrypts the specified value with a password.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="password">The password.</param>
        /// <returns>Encrypted string in Base64.</returns>
        public static string Encrypt(string value, string password)
        {
            using (var aes = Create(password))
            {
                var bytes = Encoding.UTF8.GetBytes(value);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// Decrypts the specified Base64 value with a password.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="password">The password.</param>
        /// <returns>Decrypted string.</returns>
        public static string Decrypt(string value, string password)
        {
            using (var aes = Create(password))
            {
                var bytes = Convert.FromBase64String(value);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// Creates the cipher: the key is the SHA-256 of the password and the IV the MD5 of the key.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>The AES instance.</returns>
        private static Aes Create(string password)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password));
            aes.IV = MD5.HashData(aes.Key);
            return aes;
        }
    }
}
