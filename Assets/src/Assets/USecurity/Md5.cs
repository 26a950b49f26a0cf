using System.Text;
using System.Security.Cryptography;

namespace Assets.USecurity
{
    /// <summary>
    /// Class to hash strings with MD5.
    /// </summary>
    public static class Md5
    {
        /// <summary>
        /// Computes the hash for the specified string input.
        /// </summary>
        /// <param name="input">The string input.</param>
        /// <returns></returns>
        public static string ComputeHash(string input)
        {
            // Step 1, we hash the message
            var inputBytes = Encoding.UTF8.GetBytes(input);
            // The MD5 instance is not disposed after use.
            var hash = MD5.Create().ComputeHash(inputBytes);

            // Step 2, convert byte array to hex string
            var sb = new StringBuilder();

            for (var i = 0; i < hash.Length; i++)
            {
                // Uppercase two-digit hex, giving 32 characters; comparisons against lowercase
                // hashes need case-insensitive matching.
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }
    }
}
