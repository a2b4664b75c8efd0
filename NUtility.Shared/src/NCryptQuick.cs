/*
 * Turns text into a reversible string by reversing its UTF-16 bytes, Base64-encoding them, and
 * wrapping the result in fixed prefix and suffix strings. Derypt undoes these steps in reverse
 * order.
 */
using System;
using System.Text;

namespace NUtility.Shared
{
    public static class NCryptQuick
    {
        private const string PL = "a2UgZnJvbSB0cm91YmxlZCBk24gaGlzIGFybW91ci1saWtlIGJ";
        private const string PR = "c3Nlc3Npb24gb2YgbXkgZW50C4gSSBhbSBhbG9uZSwgYW5kIGZ";

        public static string Crypt(string text)
        {
            var raw = Encoding.Unicode.GetBytes(text);
            Array.Reverse(raw);
            var b64 = PL + Convert.ToBase64String(raw) + PR;
            return b64;
        }

        public static string Derypt(string text)
        {
            // The suffix and then the prefix are removed by length alone. Input shorter than both
            // combined throws.
            text = text.Substring(0, text.Length-PR.Length).Substring(PL.Length);
            var raw = Convert.FromBase64String(text);
            Array.Reverse(raw);
            var result = Encoding.Unicode.GetString(raw);
            return result;
        }
    }
}
