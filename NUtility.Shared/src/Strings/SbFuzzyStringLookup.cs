using System;
using System.Collections.Generic;

namespace NUtility.Shared.Strings
{
    public delegate void FuzzyLookupCallback(string input, string match, object state);

    public enum StringLookupSensitivity
    {
        Low,
        Medium,
        High
    }

    /// <summary>
    /// Keys are stored sanitized and lower-cased. Callbacks and states live in two dictionaries
    /// that must always share the same keys.
    /// </summary>
    public class SbFuzzyStringLookup
    {
        /// <summary>
        /// Chooses the score threshold each comparison applies; High demands the closest match.
        /// </summary>
        public StringLookupSensitivity Sensitivity = StringLookupSensitivity.High;

        private readonly Dictionary<string, FuzzyLookupCallback> _registry =
            new Dictionary<string, FuzzyLookupCallback>();

        private readonly Dictionary<string, object> _states = new Dictionary<string, object>();

        /// <summary>
        /// Register a string entry for fuzzy lookup.
        /// </summary>
        public void Register(string value, object state, FuzzyLookupCallback callback)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            // Sanitize the value
            value = RegexHelper.StripToAlphaNumericSpecial(value, true, false).Trim().ToLower();

            // Ensure we don't already have it
            if (_registry.ContainsKey(value))
            {
                // Duplicates are checked after sanitizing, so values differing only in case or
                // stripped characters collide.
                throw new Exception("Registry already contains entry: " + value);
            }

            // All good, so register callback
            _registry[value] = callback;
            // A null callback is accepted here and skipped when matched.
            _states[value] = state;
        }

        /// <summary>
        /// Unregister a lookup entry.
        /// </summary>
        public void Unregister(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            // Uses the same sanitizing as Register so the stored key is found. An unknown value is
            // ignored.
            value = RegexHelper.StripToAlphaNumericSpecial(value, true, false).Trim().ToLower();
            _registry.Remove(value);
            _states.Remove(value);
        }

        /// <summary>
        /// Test an input value against registered entries. Currently uses Levenshtein (best at matching item names with typos), Dice's, and Longest Common Subsequence algorithms.
        /// </summary>
        /// <returns>False if there are multiple possible matches, however without multiple algorithms agreeing on the best match, it can be assumed the match is just a best guess and should be stated to the user as a question.</returns>
        public bool Lookup(string input, out string match)
        {
            // Throws when nothing is registered, rather than reporting no match.
            if (_registry.Count == 0)
            {
                throw new Exception("No tests registered!");
            }

            input = RegexHelper.StripToAlphaNumericSpecial(input, true, false).Trim().ToLower();
            string lev = LevStringComparison.GetBest(input, _registry.Keys, Sensitivity);
            string dice = DiceStringComparison.GetBest(input, _registry.Keys, Sensitivity);
            // When Levenshtein and Dice agree, the match is accepted without running LCS.
            if (lev != null && dice != null && String.Equals(lev, dice))
            {
                match = lev;
                Invoke(input, match);
                return true;
            }
            // LCS only breaks the tie when the first two disagree or one found nothing.
            string lcs = LcsStringComparison.GetBest(input, _registry.Keys, Sensitivity);
            if (lcs != null)
            {
                // Check lev vs lcs
                if (lev != null && String.Equals(lev, lcs))
                {
                    match = lev;
                    Invoke(input, match);
                    return true;
                }
                // Check dice vs lcs
                if (dice != null && String.Equals(dice, lcs))
                {
                    match = dice;
                    Invoke(input, match);
                    return true;
                }
            }

            // If we are here we did not complete a match, so return any result from the tests
            if (lev != null)
            {
                match = lev;
            }
            else if (dice != null)
            {
                match = dice;
            }
            else
            {
                match = lcs;
            }
            // For a guess, the callback is not invoked. match is null when all three tests fell
            // below their thresholds.
            return false;
        }

        private void Invoke(string input, string match)
        {
            // match is always a registry key here, because every GetBest returns only an item it
            // was given.
            FuzzyLookupCallback callback = _registry[match];
            if (callback != null)
            {
                object state = _states[match];
                callback.Invoke(input, match, state);
            }
        }
    }
}
