/*
 * Cleans and checks user-entered strings with regular expressions. Most members build a bracket
 * character class with CharClass, then either delete every character outside it (Strip) or report
 * whether any exists (ContainsOther). Null or empty input comes back unchanged from the Strip
 * methods and counts as containing nothing. Fixed patterns are compiled once as static fields.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace NUtility.Shared
{
    public static class RegexHelper
    {
        // STARS[n] is a string of n stars, used to mask a word of n letters.
        public static readonly string[] STARS = Enumerable.Range(0, 65).Select(n => new string('*', n)).ToArray();

        // Printable ASCII punctuation and symbols.
        const string SPECIAL = @"!""#$%&'()*+,\-./:;<=>?@\[\\\]^_`{|}~";

        /// <summary>
        /// Matches only the space character, so tabs and newlines are not collapsed; "a   b"
        /// becomes "a b".
        /// </summary>
        static readonly Regex DoubleSpaces = new Regex(@" {2,}", RegexOptions.Compiled);
        /// <summary>
        /// A tag without nested brackets, so "&lt;b&gt;hi&lt;/b&gt;" becomes "hi" while a lone
        /// "&lt;" stays.
        /// </summary>
        static readonly Regex Markup = new Regex(@"<[^<>]*>", RegexOptions.Compiled);
        static readonly Regex Email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);
        static readonly Regex BraratorAccount = new Regex(@"^[A-Za-z0-9]{2,12}$", RegexOptions.Compiled);

        /// <summary>
        /// Returns the class body without brackets. SPECIAL escapes -, \ and ], so the parts join
        /// in any order without forming ranges. Every caller passes alpha true, so the body is
        /// never empty. Example: letters, digits and spaces give "A-Za-z0-9 ".
        /// </summary>
        static string CharClass(bool alpha, bool numeric, bool special, bool allowSpaces, bool allowNewLines)
        {
            return (alpha ? "A-Za-z" : "") + (numeric ? "0-9" : "") + (special ? SPECIAL : "") + (allowSpaces ? " " : "") + (allowNewLines ? @"\r\n" : "");
        }

        static string Strip(string value, string allowed)
        {
            // Example with letters, digits and spaces allowed: "Hi, you!" becomes "Hi you".
            return string.IsNullOrEmpty(value) ? value : Regex.Replace(value, "[^" + allowed + "]", string.Empty);
        }

        static bool ContainsOther(string value, string allowed)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, "[^" + allowed + "]");
        }

        public static string StripDoubleSpaces(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : DoubleSpaces.Replace(value, " ");
        }

        public static string StripMarkup(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : Markup.Replace(value, string.Empty);
        }

        public static string StripToAlphaNumeric(this string value, bool allowSpaces, bool allowNewLines = false)
        {
            return Strip(value, CharClass(true, true, false, allowSpaces, allowNewLines));
        }

        public static string StripToAlphaNumericSpecial(this string value, bool allowSpaces, bool allowNewLines = false)
        {
            return Strip(value, CharClass(true, true, true, allowSpaces, allowNewLines));
        }

        public static bool ContainsNonAlpha(this string value, bool allowSpaces)
        {
            return ContainsOther(value, CharClass(true, false, false, allowSpaces, false));
        }

        public static bool ContainsNonAlphaNumeric(this string value, bool allowSpaces)
        {
            return ContainsOther(value, CharClass(true, true, false, allowSpaces, false));
        }

        public static bool ContainsNonAlphaNonSpecial(this string value, bool allowSpaces)
        {
            // Digits count as other characters here.
            return ContainsOther(value, CharClass(true, false, true, allowSpaces, false));
        }

        public static bool ContainsNonAlphaNumericNonSpecial(this string value, bool allowSpaces)
        {
            return ContainsOther(value, CharClass(true, true, true, allowSpaces, false));
        }

        public static bool IsAlphaNumeric(char value, bool allowSpaces, bool allowSpecial, bool allowNewLines)
        {
            // The single character must match the whole pattern; letters and digits always pass.
            return Regex.IsMatch(value.ToString(), "^[" + CharClass(true, true, allowSpecial, allowSpaces, allowNewLines) + "]$");
        }

        /// <summary>
        /// True when any word of the name is on the account name blacklist.
        /// </summary>
        public static bool IsBlacklistedName(this string name)
        {
            // Splits on spaces only and checks each word; name must not be null.
            return name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Any(o => !AccountNameBlacklist.IsNameAllowed(o));
        }

        public static bool IsEmail(string value)
        {
            return !string.IsNullOrEmpty(value) && Email.IsMatch(value);
        }

        /// <summary>
        /// 2 to 12 letters or numbers.
        /// </summary>
        public static bool IsValidBraratorAccount(string value)
        {
            return !string.IsNullOrEmpty(value) && BraratorAccount.IsMatch(value);
        }

        /// <summary>
        /// The password rules of NameUtility, with a number required.
        /// </summary>
        public static bool IsValidBraratorPassword(string value)
        {
            string errorMsg;
            // The error message is dropped; only the verdict is returned.
            return NameUtility.IsPasswordValid(value, value, true, out errorMsg);
        }
    }
}
