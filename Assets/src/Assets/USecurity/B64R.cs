using System.Collections.Generic;

namespace Assets.USecurity
{
    /// <summary>
    /// Basic encrypt/decrypt Base64 chars reversal,
    /// it offers an extra step to encrypt or decrypt strings.
    /// </summary>
    public class B64R
    {
        /// <summary>
        /// Encodes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Encoded string.</returns>
        public static string Encode(string value)
        {
            var encoded = Base64.Encode(value);

            var chars = encoded.ToCharArray();

            // Swaps neighbouring pairs; the swap is its own inverse, so Decode reuses it.
            Reverse(chars);

            return new string(chars);
        }

        /// <summary>
        /// Decodes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Decoded string.</returns>
        public static string Decode(string value)
        {
            var chars = value.ToCharArray();

            Reverse(chars);

            // Throws FormatException if the unswapped text is not valid Base64.
            return Base64.Decode(new string(chars));
        }

        /// <summary>
        /// Reverses the specified characters.
        /// </summary>
        /// <param name="chars">The characters.</param>
        private static void Reverse(IList<char> chars)
        {
            // With an odd length the last char stays in place.
            for (var i = 1; i < chars.Count; i = i + 2)
            {
                var tem = chars[i];
                chars[i] = chars[i - 1];
                chars[i - 1] = tem;
            }
        }
    }
}
