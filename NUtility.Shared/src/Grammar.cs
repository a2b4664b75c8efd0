using System.Text.RegularExpressions;

// ReSharper disable NotResolvedInText

namespace NUtility.Shared {
    public static class Grammar {
        /// <summary>
        /// Gets whether the word is "An" or "A"
        /// </summary>
        /// <param name="noun"></param>
        public static string GetIndefinateArticle(string noun) {
            // Only the start of the noun is tested, ignoring case. A leading "u" counts only when
            // it begins "un" or "ul".
            var match = Regex.Matches(noun, "^([aeio]|un|ul)", RegexOptions.IgnoreCase);
            return match.Count == 0 ? "a" : "an";
        }
    }
}
