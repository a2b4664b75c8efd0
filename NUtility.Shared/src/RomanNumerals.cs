/*
 * Converts an integer to Roman numerals by greedily taking, from two parallel tables, the largest
 * value that still fits.
 */
using System.Text;

namespace NUtility.Shared
{
    public static class RomanNumerals
    {
        static readonly int[] VALUES = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        static readonly string[] NUMERALS = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

        public static string Get(int number)
        {
            var b = new StringBuilder();
            for (int i = 0; i < VALUES.Length; i++)
            {
                // Each value may repeat, so 1994 yields M, CM, XC, IV, giving MCMXCIV; zero or a
                // negative number never enters the loop and returns an empty string.
                while (number >= VALUES[i])
                {
                    b.Append(NUMERALS[i]);
                    number -= VALUES[i];
                }
            }
            return b.ToString();
        }
    }
}
