/*
 * Checks three helpers from NUtility.Shared: fuzzy lookup of a misspelt name, spelling a number as
 * a word, and turning a Guid into compact text and back.
 */
using System;
using NUtility.Shared;
using NUtility.Shared.Strings;
using Xunit;

namespace ThePit.Tests
{
    public class UtilityTests
    {
        [Theory]
        [InlineData("Helaing Potoin", "healing potion")]
        public void FuzzyLookupFindsTheMisspeltName(string typed, string expected)
        {
            var lookup = new SbFuzzyStringLookup();
            // Only these four names are registered, so the misspelt input has to resolve to one of
            // them. The expected match is lower case, so Lookup returns the name lower-cased
            // rather than in its registered spelling.
            foreach (string name in new[] { "Long Sword", "Short Bow", "War Hammer", "Healing Potion" })
                lookup.Register(name, null, null);

            string match;
            Assert.True(lookup.Lookup(typed, out match));
            Assert.Equal(expected, match);
        }

        [Theory]
        [InlineData(20, "Twenty")] // a number in the word table
        [InlineData(21, "21")]     // past the table: its digits
        public void NumberToWordSpellsOnlyUpToTwenty(int value, string expected)
        {
            Assert.Equal(expected, NumberToWord.Get(value));
        }

        [Fact]
        public void ShortGuidRoundTripsThroughUrlSafeText()
        {
            const string guid = "fbffbffb-ffbf-fbff-bffb-ffbffbffbffb"; // its Base64 has '+' and '/'
            string shortGuid = ShortGuid.Encode(guid);

            // The expected 22-character text contains no '+', '/' or '=', and decoding it has to
            // give back the same Guid.
            Assert.Equal("-7__-7____u_-_-_-_-_-w", shortGuid);
            Assert.Equal(new Guid(guid), ShortGuid.Decode(shortGuid));
        }
    }
}
