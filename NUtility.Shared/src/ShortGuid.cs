using System;

namespace NUtility.Shared
{
    /// <summary>
    /// A ShortGuid is a Base64 representation of a Guid.
    /// </summary>
    public static class ShortGuid
    {
        /// <summary>
        /// Generate a new ShortGuid based on a new Guid.
        /// </summary>
        /// <returns></returns>
        public static string Generate()
        {
            return Encode(Guid.NewGuid());
        }

        /// <summary>
        /// Encode a Guid as a Base64 URL and File safe String.
        /// </summary>
        /// <param name="guid">The Guid to encode.</param>
        /// <returns>A ShortGuid</returns>
        public static string Encode(string guid)
        {
            // The text must be a format the Guid constructor accepts; otherwise it throws.
            return Encode(new Guid(guid));
        }

        /// <summary>
        /// Encode a Guid as a Base64 URL and File safe String.
        /// </summary>
        /// <param name="guid">The Guid to encode.</param>
        /// <returns>A ShortGuid</returns>
        public static string Encode(Guid guid)
        {
            // 16 bytes encode to 24 Base64 characters ending in "==". Taking 22 drops only that
            // padding.
            string encoded = Convert.ToBase64String(guid.ToByteArray());
            // '/' and '+' are replaced so the text can go in URLs and file names.
            encoded = encoded.Replace("/", "_");
            encoded = encoded.Replace("+", "-");
            return encoded.Substring(0, 22);
        }

        /// <summary>
        /// Decode the specified ShortGuid into a standard Guid.
        /// </summary>
        /// <param name="encoded">The ShortGuid to decode.</param>
        /// <returns>A Guid</returns>
        public static Guid Decode(string encoded)
        {
            encoded = encoded.Replace("_", "/");
            encoded = encoded.Replace("-", "+");
            // Reverses the swap and restores the padding. The input must be exactly 22 characters,
            // or decoding throws.
            return new Guid(Convert.FromBase64String(encoded + "=="));
        }
    }
}
