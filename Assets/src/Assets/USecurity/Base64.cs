using System;
using System.Text;

namespace Assets.USecurity
{
    /// <summary>
    /// This encodes and decodes to Base64 cross-platform.
    /// </summary>
    public static class Base64
    {
        /// <summary>
        /// Encodes the specified plain text.
        /// </summary>
        /// <param name="plainText">The plain text.</param>
        /// <returns>Encoded text in Base64.</returns>
        public static string Encode(string plainText)
        {
            // UTF-8 is used both ways so any text round-trips the same on every platform.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        /// <summary>
        /// Decodes the specified base64 encoded string.
        /// </summary>
        /// <param name="base64EncodedString">The base64 encoded string.</param>
        /// <returns>Returns decoded Base64 format text to readable text.</returns>
        public static string Decode(string base64EncodedString)
        {
            // Throws FormatException on malformed input; padding must be intact.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedString));
        }
    }
}
