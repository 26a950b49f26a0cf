using System;
using System.Text;

namespace Assets.USecurity
{
    /// <summary>
    /// Basic encrypt/decrypt Base64 XOR encoder,
    /// it offers a simple pass encrypt and decrypt XOR option.
    /// </summary>
    public class B64X
    {
        /// <summary>
        /// Encrypts the specified value with a key.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="key">The key.</param>
        /// <returns>Encrypted string.</returns>
        public static string Encrypt(string value, string key)
        {
            return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
        }

        /// <summary>
        /// Decrypts the specified value with a key.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="key">The key.</param>
        /// <returns>Decrypted string.</returns>
        public static string Decrypt(string value, string key)
        {
            // XOR is its own inverse, so the same Encode undoes Encrypt given the same key.
            return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
        }

        /// <summary>
        /// Encodes the specified byte array with a key.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="key">The key.</param>
        /// <returns>Encoded byte array.</returns>
        private static byte[] Encode(byte[] bytes, byte[] key)
        {
            var j = 0;
            // Works in place and returns the same array, so callers must pass a buffer they own.
            for (var i = 0; i < bytes.Length; i++)
            {
                // Repeats the key over the bytes, so key "ab" XORs bytes 0,2,4 with 'a'; an empty
                // key throws IndexOutOfRangeException.
                bytes[i] ^= key[j];
                if (++j == key.Length)
                {
                    j = 0;
                }
            }
            return bytes;
        }
    }
}
