/*
 * Scores two strings by Levenshtein edit distance. Test fills the distance table and converts a
 * distance d to (int)(1000/(d+0.2)), so fewer edits give a higher score. GetBest picks the best
 * candidate if it clears the threshold for the requested sensitivity.
 */
using System;
using System.Collections.Generic;

namespace NUtility.Shared.Strings
{
    public static class LevStringComparison
    {
        /// <summary>
        /// Ties keep the first candidate, and empty tests return null. With the score formula, the
        /// 90, 110 and 130 thresholds work out to distance limits. Low accepts up to 10 edits (d=10
        /// scores 98, d=11 scores 89). Medium accepts up to 8 (d=8 scores 121, d=9 scores 108).
        /// High accepts up to 7 (d=7 scores 138).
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

            switch (sensitivity)
            {
                default:
                    return (bestScore >= 90) ? best : null;
                case StringLookupSensitivity.Medium:
                    return (bestScore >= 110) ? best : null;
                case StringLookupSensitivity.High:
                    return (bestScore >= 130) ? best : null;
            }
        }

        public static int Test(string strA, string strB)
        {
            #region Prebuilt
            // When either string is null or empty, the raw length of the other string is returned
            // as is, without the score conversion; for example, "" against "abc" gives 3.
            if (String.IsNullOrEmpty(strA))
            {
                if (!String.IsNullOrEmpty(strB))
                {
                    return strB.Length;
                }
                return 0;
            }
            if (String.IsNullOrEmpty(strB))
            {
                return strA.Length;
            }
            #endregion

            int strALength = strA.Length;
            int strBLength = strB.Length;
            var dist = new int[strALength + 1, strBLength + 1];
            int ind = 0;
            while (ind <= strALength)
            {
                // The index is read before the post-increment, so row i starts at i. Column j is
                // set the same way in the loop below.
                dist[ind, 0] = ind++;
            }
            int ind2 = 1;
            while (ind2 <= strBLength)
            {
                dist[0, ind2] = ind2++;
            }
            for (int i = 1; i <= strALength; i++)
            {
                for (int j = 1; j <= strBLength; j++)
                {
                    int cost = (strB[j - 1] == strA[i - 1]) ? 0 : 1;
                    int deletion = dist[i - 1, j] + 1;
                    int insertion = dist[i, j - 1] + 1;
                    int substitution = dist[i - 1, j - 1] + cost;
                    dist[i, j] = Math.Min(Math.Min(deletion, insertion), substitution);
                }
            }

            int levenshteinDistance = dist[strALength, strBLength];
            // A distance of 0 gives about 5000, and a distance of 1 gives 833.
            double percentage = 1d / (levenshteinDistance + 0.2d);
            return (int)(percentage * 1000d);
        }
    }
}
