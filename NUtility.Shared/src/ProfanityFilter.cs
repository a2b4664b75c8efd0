/*
 * Detects and masks listed offensive substrings in text. Both checks lowercase the input and use
 * ordinal substring search, so matching ignores case and also finds patterns inside longer words.
 * Clean masks hits from one list with star strings, while Contains reports whether any entry of a
 * second, slightly different list occurs.
 */
using System.Text;

// ReSharper disable NotResolvedInText

namespace NUtility.Shared {
    /// <summary>
    /// A collection of tools to replace profanity within strings.
    /// </summary>
    public static class ProfanityFilter {
        /// <summary>
        /// These are the patterns masked by Clean. They are lowercase because they are compared
        /// against the lowercased input, and entries with a space match only that exact spacing.
        /// </summary>
        private static readonly string[] _filter = new[] {
             "anus"
            ,"anal"
            ,"asshole"
            ,"bitch"
            ,"blowjob"
            ,"boner"
            ,"boobs"
            ,"cameltoe"
            ,"chink"
            ,"choad"
            ,"clit"
            ,"cock"
            ,"cok"
            ,"cum"
            ,"cunt"
            ,"dick"
            ,"dildo"
            ,"fag"
            ,"feltch"
            ,"fuck"
            ,"fuk"
            ,"fuq"
            ,"gook"
            ,"handjob"
            ,"hitler"
            ,"homo"
            ,"jackoff"
            ,"jiz"
            ,"kike"
            ,"minge"
            ,"seig"
            ,"motherfucker"
            ,"nazi"
            ,"niga"
            ,"nige"
            ,"niqe"
            ,"nigg"
            ,"niqq"
            ,"nutsack"
            ,"pecker"
            ,"penis"
            ,"piss"
            ,"poontang"
            ,"prick"
            ,"pusie"
            ,"pussie"
            ,"pussy"
            ,"pusy"
            ,"queef"
            ,"rape"
            ,"rimjob"
            ,"shit"
            ,"slut"
            ,"smegma"
            ,"snatch"
            ,"spooge"
            ,"tits"
            ,"twat"
            ,"vagina"
            ,"whore"
            ,"labia"
            ,"muff"
            ,"incest"
            ,"creampie"
            ,"buttpirate"
            ,"butt pirate"
            ,"clitoris"
            ,"dyke"
            ,"fellate"
            ,"fudgepacker"
            ,"fudge packer"
            ,"pube"
            ,"titt"
        };
        /// <summary>
        /// These are the patterns checked by Contains. The entry with a leading space matches only
        /// after a space, never at the very start of the string.
        /// </summary>
        private static readonly string[] _contains = new[] {
             "anus"
            ,"anal"
            ,"asshole"
            ,"bitch"
            ,"blowjob"
            ,"boobs"
            ,"cameltoe"
            ,"chink"
            ,"choad"
            ,"clit"
            ,"cock"
            ,"cum"
            ,"cunt"
            ,"dick"
            ,"dildo"
            ,"fag"
            ,"feltch"
            ,"fuck"
            ,"fuk"
            ,"fuq"
            ,"gook"
            ,"handjob"
            ,"hitler"
            ,"homo"
            ,"jackoff"
            ,"jiz"
            ,"kike"
            ,"minge"
            ,"motherfucker"
            ,"nazi"
            ,"niga"
            ,"nige"
            ,"niqe"
            ,"seig"
            ,"nigg"
            ,"niqq"
            ,"nutsack"
            ,"pecker"
            ,"penis"
            ,"piss"
            ,"poontang"
            ,"prick"
            ,"pubes"
            ,"pusie"
            ,"pussie"
            ,"pussy"
            ,"pusy"
            ,"queef"
            ," rape"
            ,"rimjob"
            ,"shit"
            ,"slut"
            ,"smegma"
            ,"snatch"
            ,"spooge"
            ,"tits"
            ,"twat"
            ,"vagina"
            ,"whore"
            ,"labia"
            ,"muff"
            ,"incest"
            ,"creampie"
            ,"buttpirate"
            ,"butt pirate"
            ,"clitoris"
            ,"dyke"
            ,"fellate"
            ,"fudgepacker"
            ,"fudge packer"
            ,"pube"
            ,"titt"
        };
        
        /// <summary>
        /// Replaces all swears ina give string with a star replacement.
        /// </summary>
        /// <param name="original">The original string to clean</param>
        /// <returns>The cleaned string</returns>
        public static string Clean(string original) {
            // Null and empty strings are returned as given.
            if (string.IsNullOrEmpty(original))
                return original;

            // Matches are located in this lowercased copy, but edits go into a builder over the
            // original, so text that is not masked keeps its casing.
            var lower = original.ToLower();
            // The builder is created on the first match, so input with no matches comes back as
            // the same instance.
            StringBuilder b = null;

            // Every pattern is searched in the unchanged lowercase copy, so overlapping patterns
            // such as "clit" and "clitoris" both mask their spans, with later ones overwriting
            // earlier stars.
            for (var i = 0; i < _filter.Length; i++) {
                var s = _filter[i];
                var index = lower.IndexOf(s, System.StringComparison.Ordinal);
                while (index >= 0) {
                    b = b ?? new StringBuilder(original);

                    b.Remove(index, s.Length);
                    // The replacement is looked up in RegexHelper.STARS by pattern length; indexes
                    // from lower stay aligned with the builder only while that replacement is
                    // exactly as long as the pattern.
                    b.Insert(index, RegexHelper.STARS[s.Length]);

                    // The search resumes past the end of the match, so an occurrence overlapping
                    // the previous one is not found again.
                    index = lower.IndexOf(s, index + s.Length, System.StringComparison.Ordinal);
                }
            }

            // This returns the original instance when nothing was masked.
            return b != null ? b.ToString() : original;
        }
        /// <summary>
        /// Determines if a string contains profanity
        /// </summary>
        /// <param name="str">The string to scan.</param>
        /// <returns><c>true</c> if the String Contains profanity, <c>false</c> if it does not.</returns>
        public static bool Contains(string str) {
            // Null and empty strings count as clean.
            if (string.IsNullOrEmpty(str))
                return false;

            str = str.ToLower();

            for (var i = 0; i < _contains.Length; i++) {
                // The check stops at the first pattern found anywhere, including inside longer
                // words; for example, "Analyze" lowercases to "analyze", which contains "anal".
                if (str.IndexOf(_contains[i], System.StringComparison.Ordinal) >= 0)
                    return true;
            }

            return false;
        }
    }
}
