/*
 * Picks, from a set of candidates, the string that shares the most two-letter pairs with the
 * input, and returns it only if its score reaches a threshold set by the sensitivity.
 */
using System;
using System.Collections.Generic;

namespace NUtility.Shared.Strings
{
    public static class DiceStringComparison
    {
        public static string GetBest(string input, IEnumerable<string> tests, StringLookupSensitivity sensitivity)
        {
            // Starting at Int32.MinValue means an empty candidate list leaves best null, and the
            // strict greater-than keeps the first of tied candidates.
            int bestScore = Int32.MinValue;
            string best = null;
            foreach (string possible in tests)
            {
                int score = Test(input, possible);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = possible;
                }
            }

            switch (sensitivity)
            {
                // Low and any other value fall here with the loosest threshold, 90; Medium needs
                // 110 and High 130, out of 200.
                default:
                    return (bestScore >= 90) ? best : null;
                case StringLookupSensitivity.Medium:
                    return (bestScore >= 110) ? best : null;
                case StringLookupSensitivity.High:
                    return (bestScore >= 130) ? best : null;
            }
        }

        /// <summary>
        /// Dice's coefficient of the two strings' letter pairs, times 200: identical strings score
        /// 200, strings with no pair in common 0.
        /// </summary>
        public static int Test(string strA, string strB)
        {
            // A string under two characters has no pairs, so it scores 200 only when equal to the
            // other string; two nulls count as equal.
            if (String.IsNullOrEmpty(strA) || String.IsNullOrEmpty(strB) || strA.Length < 2 || strB.Length < 2)
            {
                return String.Equals(strA, strB) ? 200 : 0;
            }

            var pairs = new List<string>();
            for (int i = 0; i < strA.Length - 1; i++)
            {
                pairs.Add(strA.Substring(i, 2));
            }
            int total = pairs.Count + strB.Length - 1;
            int matches = 0;
            for (int i = 0; i < strB.Length - 1; i++)
            {
                // Remove takes out one matching pair, so a pair repeated in strB counts only as
                // often as it appears in strA.
                if (pairs.Remove(strB.Substring(i, 2)))
                {
                    matches++;
                }
            }
            // Example: "night" and "nacht" share only "ht", so total is 4 + 4 = 8 and the score is
            // 200 * 1 * 2 / 8 = 50; the cast truncates fractions.
            return (int)(200d * matches * 2d / total);
        }
    }
}
