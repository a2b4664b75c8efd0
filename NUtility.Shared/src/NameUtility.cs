/*
 * Holds the length limits for names, passwords, chat, guild and mail text, plus two kinds of
 * helpers built on string extension methods. The Prepare methods clean free text through a chain
 * of strip steps, sometimes a profanity filter, then cut it to a maximum length. Most of them
 * return an empty string for null or empty input. The Is...Valid methods pass per-kind flags
 * (spaces, numbers, special characters) to one shared IsNameValid check. That check, like
 * IsPasswordValid, reports the first rule broken through an out error message.
 */
using System;
using System.Linq;

namespace NUtility.Shared
{
    public static class NameUtility
    {
        // The minimum length of any brarator account name.
        public const int PLAYER_NAME_MIN_LENGTH = 3;

        // The minimum length of any brarator guild name.
        public const int GUILD_NAME_MIN_LENGTH = 3;

        // The maximum length of any brarator account name.
        public const int PLAYER_NAME_MAX_LENGTH = 16;

        // The minimum password length.
        public const int PASSWORD_LENGTH_MIN = 7;

        // The maximum password length.
        public const int PASSWORD_LENGTH_MAX = 64;

        // The maximum number of letters that an item/entity name may contain.
        public const int ENTITY_NAME_MAX_LENGTH = 24;

        // The maximum number of letters that an item/entity name may contain.
        public const int ITEM_NAME_MAX_LENGTH = 24;

        // The maximum number of letters that a guild name may contain.
        public const int GUILD_NAME_MAX_LENGTH = 16;

        // The maximum number of characters for the guild message of the day.
        public const int GUILD_MOTD_MAX_LENGTH = 220;

        // The maximum number of letters that a chat message may contain.
        public const int CHAT_LINE_MAX_LENGTH = 200;

        // The maximum number of letters that a dungeon name may contain.
        public const int DUNGEON_NAME_MAX_LENGTH = 20;

        /// <summary>
        /// Limit passed by IsPlayerTitleValid.
        /// </summary>
        public const int PLAYER_TITLE_MAX_LENGTH = 22;
        public const int BATTLE_NAME_MAX_LENGTH = 26;

        /// <summary>
        /// Limits used by PrepareMailBody and PrepareMailSubject.
        /// </summary>
        public const int MAIL_MAX_BODY_LENGTH = 500;
        public const int MAIL_MAX_SUBJECT_LENGTH = 26;


        /// <summary>
        /// Unlike the other Prepare methods, this takes its limit from the caller and applies no
        /// profanity filter.
        /// </summary>
        public static string PrepareDeviceInfo(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            text = text.StripDoubleSpaces();
            text = text.StripToAlphaNumericSpecial(true, false);
            text = text.StripMarkup().Trim();

            // Truncation is the last step, so the limit applies to the cleaned text, not the raw
            // input.
            return text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }

        /// <summary>
        /// Same steps as PrepareDeviceInfo, plus the profanity filter, with the limit fixed at
        /// GUILD_MOTD_MAX_LENGTH (220).
        /// </summary>
        public static string PrepareGuildMotd(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            text = text.StripDoubleSpaces();
            text = text.StripToAlphaNumericSpecial(true, false);
            text = text.StripMarkup().Trim();
            text = ProfanityFilter.Clean(text);

            return text.Length <= GUILD_MOTD_MAX_LENGTH ? text : text.Substring(0, GUILD_MOTD_MAX_LENGTH);
        }

        /// <summary>
        /// Chat input gets no profanity filter here.
        /// </summary>
        public static string PrepareChatInput(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            text = text.StripDoubleSpaces();
            text = text.StripToAlphaNumericSpecial(true, false);
            text = text.StripMarkup();
            // A second StripDoubleSpaces runs after StripMarkup, so any double spaces left once
            // markup is removed are collapsed before trimming.
            text = text.StripDoubleSpaces();
            text = text.Trim();

            return text.Length <= CHAT_LINE_MAX_LENGTH ? text : text.Substring(0, CHAT_LINE_MAX_LENGTH);
        }

        public static string PrepareMailSubject(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            text = text.StripDoubleSpaces();
            text = text.StripToAlphaNumericSpecial(true, false);
            text = text.StripMarkup().Trim();
            text = ProfanityFilter.Clean(text);

            return text.Length <= MAIL_MAX_SUBJECT_LENGTH ? text : text.Substring(0, MAIL_MAX_SUBJECT_LENGTH);
        }

        public static string PrepareMailBody(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            text = text.StripDoubleSpaces();
            text = text.StripToAlphaNumericSpecial(true, false);
            text = text.StripMarkup().Trim();
            text = ProfanityFilter.Clean(text);

            return text.Length <= MAIL_MAX_BODY_LENGTH ? text : text.Substring(0, MAIL_MAX_BODY_LENGTH);
        }

        /// <summary>
        /// Passes false as the first flag to StripToAlphaNumeric, where PrepareGuildName passes
        /// true, and cuts the result to the player-name limit (16).
        /// </summary>
        public static string PreparePlayerNameSearch(this string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return string.Empty;

            filter = filter.StripToAlphaNumeric(false, false);

            return filter.Length <= PLAYER_NAME_MAX_LENGTH ? filter : filter.Substring(0, PLAYER_NAME_MAX_LENGTH);
        }

        /// <summary>
        /// The profanity filter is optional here; the caller chooses per use.
        /// </summary>
        public static string PreparePlayerName(string name, bool removeProfanity)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;

            name = name.StripToAlphaNumeric(false, false);

            if (removeProfanity) // never do this on username
            {
                name = ProfanityFilter.Clean(name);
            }
            return name.Length <= PLAYER_NAME_MAX_LENGTH ? name : name.Substring(0, PLAYER_NAME_MAX_LENGTH);
        }

        public static string PrepareGuildName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            name = name.StripDoubleSpaces();
            name = name.StripToAlphaNumeric(true, false);
            name = name.StripMarkup().Trim();
            name = ProfanityFilter.Clean(name);

            return name.Length <= GUILD_NAME_MAX_LENGTH ? name : name.Substring(0, GUILD_NAME_MAX_LENGTH);
        }

        /// <summary>
        /// Only uppercases; the rest of each word keeps its case, so "dARK" becomes "DARK".
        /// </summary>
        public static string PrepareName(this string name, bool upperCaseFirstLetter, bool uppercaseEachWord = false)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;

            name = name.StripDoubleSpaces();
            name = name.StripToAlphaNumericSpecial(true, false);
            name = name.StripMarkup().Trim();

            // The strip steps can leave nothing, and without this check name[0] in the
            // single-capital branch would throw on an empty string.
            if(string.IsNullOrEmpty(name))
                return string.Empty;

            if (uppercaseEachWord)
            {
                // Empty pieces from leftover double spaces are skipped by the continue below.
                var pieces = name.Split(' ');
                var b = StringBuilderPool.Pop(256);
                try
                {
                    for (int i = 0; i < pieces.Length; i++)
                    {
                        var piece = pieces[i];
                        if (string.IsNullOrEmpty(piece))
                            continue;
                        // The first word is always capitalised, even if it is one of the small
                        // words: "the lord of the rings" becomes "The Lord of the Rings".
                        if (i >= 1) // first index
                        {
                            // The separator is appended before the small-word test, so lowercased
                            // words keep their spacing.
                            b.Append(" ");
                            // Common exceptions
                            if (string.Equals(piece, "of", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(piece, "and", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(piece, "the", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(piece, "a", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(piece, "an", StringComparison.OrdinalIgnoreCase))
                            {
                                b.Append(piece.ToLower());
                                continue;
                            }
                        }
                        b.Append(char.ToUpper(piece[0]));
                        if (piece.Length > 1)
                            b.Append(piece.Substring(1));
                    }
                    // Trim removes the leading space left when the first piece was empty and later
                    // words added their separator.
                    name = b.ToString().Trim();
                }
                finally 
                {
                    // Returns the builder to the pool even if building the string throws.
                    StringBuilderPool.Recycle(b);
                }
            }
            else if (upperCaseFirstLetter)
            {
                name = char.ToUpper(name[0]) + name.Substring(1);
            }

            return name;
        }

        /// <summary>
        /// Guild names allow spaces but neither numbers nor special characters.
        /// </summary>
        public static bool IsGuildNameValid(this string name, out string errorMsg)
        {
            return IsNameValid(name, GUILD_NAME_MAX_LENGTH, true, false, false, out errorMsg);
        }

        /// <summary>
        /// Titles, entity names and item names allow spaces, numbers and special characters,
        /// differing only in maximum length.
        /// </summary>
        public static bool IsPlayerTitleValid(this string title, out string errorMsg)
        {
            return IsNameValid(title, PLAYER_TITLE_MAX_LENGTH, true, true, true, out errorMsg);
        }

        public static bool IsEntityNameValid(string name, out string errorMsg)
        {
            return IsNameValid(name, ENTITY_NAME_MAX_LENGTH, true, true, true, out errorMsg);
        }

        public static bool IsItemNameValid(this string name, out string errorMsg)
        {
            return IsNameValid(name, ITEM_NAME_MAX_LENGTH, true, true, true, out errorMsg);
        }

        /// <summary>
        /// Player names allow numbers but no spaces or special characters.
        /// </summary>
        public static bool IsPlayerNameValid(string name, out string errorMsg)
        {
            return IsNameValid(name, PLAYER_NAME_MAX_LENGTH, false, true, false, out errorMsg);
        }

        /// <summary>
        /// Returns true if given passwords are valid.
        /// </summary>
        public static bool IsPasswordValid(string password1, string password2, bool requireNumber, out string errorMsg)
        {
            // string.Equals treats two nulls as equal, so a null pair passes here and is rejected
            // by the length check next.
            if (!string.Equals(password1, password2))
            {
                errorMsg = "The passwords do not match!";
                return false;
            }
            if (string.IsNullOrEmpty(password1) || password1.Length < PASSWORD_LENGTH_MIN)
            {
                errorMsg = "Passwords must be at least " + PASSWORD_LENGTH_MIN + " characters long!";
                return false;
            }
            if (password1.Length > PASSWORD_LENGTH_MAX)
            {
                errorMsg = "Passwords cannot be more than " + PASSWORD_LENGTH_MAX + " characters long!";
                return false;
            }
            // If stripping changes the password in any way, it held a character outside the
            // allowed set.
            var fixString = password1.StripToAlphaNumericSpecial(true, false);
            if (!string.Equals(fixString, password1))
            {
                errorMsg = "Passwords must use letters, numbers, spaces, or special characters!";
                return false;
            }
            // char.IsNumber also accepts Unicode numeric characters beyond 0-9.
            if (requireNumber && !password1.Any(char.IsNumber))
            {
                errorMsg = "Passwords must contain at least one number! (0-9)";
                return false;
            }
            errorMsg = null;
            return true;
        }




        /// <summary>
        /// Checks run in a fixed order and the first failure sets errorMsg and returns. Length
        /// comes first, so names of 0 to 2 characters fail before any content check, making 3 the
        /// minimum for every name kind.
        /// </summary>
        static bool IsNameValid(string name, int maxLength, bool spacesAllowed, bool numbersAllowed, bool specialCharactersAllowed, out string errorMsg)
        {
            if (name.Length <= 2)
            {
                errorMsg = spacesAllowed ? "Name is too short! Use at least 3 letters and/or spaces!" : "Name is too short! Use at least 3 letters!";
                return false;
            }
            if (name.Length > maxLength)
            {
                errorMsg = spacesAllowed ? "Name is too long! Maximum of " + maxLength + " letters and/or spaces!" : "Name is too long! Maximum of " + maxLength + " letters!";
                return false;
            }
            // Two adjacent spaces are rejected regardless of the spacesAllowed flag.
            if (name.Contains("  "))
            {
                errorMsg = "Name contains double spaces!";
                return false;
            }
            if (name.IsBlacklistedName())
            {
                errorMsg = "Name contains a word that is not allowed!";
                return false;
            }
            // Picks one of four character checks from the two flags: special and numbers, special
            // only, numbers only, or letters only; spacesAllowed is passed into whichever is
            // chosen.
            if (specialCharactersAllowed)
            {
                if (numbersAllowed)
                {
                    if (name.ContainsNonAlphaNumericNonSpecial(spacesAllowed))
                    {
                        errorMsg = spacesAllowed ? "Name contains invalid characters!" : "Name contains invalid characters or spaces!";
                        return false;
                    }
                }
                else if (name.ContainsNonAlphaNonSpecial(spacesAllowed))
                {
                    errorMsg = spacesAllowed ? "Name contains numbers or invalid characters!" : "Name contains numbers, invalid characters, or spaces!";
                    return false;
                }
            }
            else if (numbersAllowed)
            {
                if (name.ContainsNonAlphaNumeric(spacesAllowed))
                {
                    errorMsg = spacesAllowed ? "Name contains invalid characters!" : "Name contains invalid characters or spaces!";
                    return false;
                }
            }
            else if (name.ContainsNonAlpha(spacesAllowed))
            {
                errorMsg = spacesAllowed ? "Name may only contain letters and/or spaces!" : "Name may only contain letters!";
                return false;
            }
            // Leading and trailing spaces are tested only after all the character checks pass.
            if (name.EndsWith(" "))
            {
                errorMsg = "Name cannot end with a space!";
                return false;
            }
            if (name.StartsWith(" "))
            {
                errorMsg = "Name cannot start with a space!";
                return false;
            }

            errorMsg = null;
            return true;
        }


    }
}
