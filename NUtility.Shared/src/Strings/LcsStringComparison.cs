/*
 * Scores how alike two strings are with a longest-common-subsequence table that rewards runs of
 * consecutive matching characters. GetBest runs Test against every candidate and keeps the highest
 * scorer only if it reaches the threshold for the requested sensitivity.
 */
using System;
using System.Collections.Generic;

namespace NUtility.Shared.Strings
{
    public static class LcsStringComparison
    {
        /// <summary>
        /// The strict &gt; keeps the first of several candidates with equal scores. An empty tests
        /// sequence leaves bestScore at Int32.MinValue and returns null.
        /// </summary>
        public static string GetBest(string input, IEnumerable<string> tests, StringLookupSensitivity sensitivity)
        {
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

            // Low and any unlisted value use 100; Medium needs 115 and High needs 130.
            switch (sensitivity)
            {
                default:
                    return (bestScore >= 100) ? best : null;
                case StringLookupSensitivity.Medium:
                    return (bestScore >= 115) ? best : null;
                case StringLookupSensitivity.High:
                    return (bestScore >= 130) ? best : null;
            }
        }

        /// <summary>
        /// Null or empty input on either side scores 0. Two tables of (aLen+1) by (bLen+1) ints are
        /// allocated, so memory grows with the product of the lengths.
        /// </summary>
        public static int Test(string strA, string strB)
        {
            // Return early if test is invalid
            if (String.IsNullOrEmpty(strA) || String.IsNullOrEmpty(strB))
            {
                return 0;
            }

            // Find length
            int aLen = strA.Length;
            int bLen = strB.Length;

            // Build container tables
            var lcs = new int[aLen + 1, bLen + 1];
            var length = new int[aLen + 1, bLen + 1];

            // Start with Index 1
            for (int indA = 1; indA <= aLen; indA++)
            {
                for (int indB = 1; indB <= bLen; indB++)
                {
                    if (strA[indA - 1] == strB[indB - 1])
                    {
                        int prev = length[indA - 1, indB - 1];
                        // Extending a run of prev matches adds (prev+1)^2 - prev^2 = 2*prev + 1,
                        // so a run of k consecutive matches contributes k^2 in total.
                        lcs[indA, indB] = lcs[indA - 1, indB - 1] + Square(prev + 1) - Square(prev);
                        length[indA, indB] = prev + 1;
                    }
                    else
                    {
                        lcs[indA, indB] = lcs[indA - 1, indB - 1];
                    }

                    // If skipping a character of A or of B scores at least as well, that score is
                    // taken and the run length resets to 0. On ties, this >= choice prefers the
                    // skip over the match.
                    if (lcs[indA - 1, indB] >= lcs[indA, indB])
                    {
                        lcs[indA, indB] = lcs[indA - 1, indB];
                        length[indA, indB] = 0;
                    }
                    if (lcs[indA, indB - 1] >= lcs[indA, indB])
                    {
                        lcs[indA, indB] = lcs[indA, indB - 1];
                        length[indA, indB] = 0;
                    }
                }
            }

            // Return percentage
            double lcsScore = lcs[aLen, bLen];
            // Normalises by aLen*bLen and scales by 1000. Identical strings of length n score
            // n^2/(n*n), which is 1000. "ab" against "abc" reaches 4 (a run of 2), and 4/6 gives
            // 666.
            double percentage = lcsScore / (aLen * bLen);
            return (int)(percentage * 1000d);
        }

        private static int Square(int p)
        {
            return p * p;
        }
    }
}
