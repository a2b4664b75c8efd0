/*
 * Supplies a fixed list of letter names and two ways to build display names from them. One method
 * gives a seeded pair of different names. The other maps each non-negative number to one name and,
 * after the first pass through the list, adds a Roman numeral suffix.
 */
using System;

namespace NUtility.Shared
{
    public static class GreekLetters
    {
        public static readonly string Alpha = "Alpha";
        public static readonly string Beta = "Beta";
        public static readonly string Gamma = "Gamma";
        public static readonly string Delta = "Delta";
        public static readonly string Epsilon = "Epsilon";
        public static readonly string Zeta = "Zeta";
        public static readonly string Eta = "Eta";
        public static readonly string Theta = "Theta";
        public static readonly string Iota = "Iota";
        public static readonly string Kappa = "Kappa";
        public static readonly string Lambda = "Lambda";
        public static readonly string Mu = "Mu";
        public static readonly string Nu = "Nu";
        public static readonly string Xi = "Xi";
        public static readonly string Omicron = "Omicron";
        public static readonly string Pi = "Pi";
        public static readonly string Rho = "Rho";
        public static readonly string Sigma = "Sigma";
        public static readonly string Tau = "Tau";
        public static readonly string Upsilon = "Upsilon";
        public static readonly string Phi = "Phi";
        public static readonly string Chi = "Chi";
        public static readonly string Psi = "Psi";
        public static readonly string Omega = "Omega";
        public static readonly string San = "San";
        public static readonly string Wau = "Wau";
        public static readonly string Koppa = "Koppa";
        public static readonly string Sampi = "Sampi";
        public static readonly string Arcadia = "Arcadia";

        /// <summary>
        /// This list has 29 entries. GetUniqueName depends on both its order and its length, so
        /// adding or reordering entries changes the names produced for existing seeds.
        /// </summary>
        public static readonly string[] VALUES =
        {
            Alpha, Beta, Gamma, Delta, Epsilon, Zeta, Eta, Theta, Iota, Kappa, Lambda, Mu, Nu, Xi, Omicron, Pi, Rho,
            Sigma, Tau, Upsilon, Phi, Chi, Psi, Omega, San, Wau, Koppa, Sampi, Arcadia
        };

        /// <summary>
        /// This list matches VALUES without Upsilon, so random pairs never use that name.
        /// </summary>
        private static readonly string[] RNG_VALUES =
        {
            Alpha, Beta, Gamma, Delta, Epsilon, Zeta, Eta, Theta, Iota, Kappa, Lambda, Mu, Nu, Xi, Omicron, Pi, Rho,
            Sigma, Tau, Phi, Chi, Psi, Omega, San, Wau, Koppa, Sampi, Arcadia
        };

        public static string GetRandomTwoWords(int seed)
        {
            var rng = new SbRandom(seed);
            var one = rng.Next(RNG_VALUES.Length);
            var two = rng.Next(RNG_VALUES.Length);

            // Only the second index is redrawn, and only until it differs from the first, so the
            // two words are never the same.
            while (one == two)
                two = rng.Next(RNG_VALUES.Length);

            return RNG_VALUES[one] + " " + RNG_VALUES[two];
        }

        public static string GetUniqueName(int seed)
        {
            if (seed < 0)
                throw new ArgumentOutOfRangeException("seed");

            // Example: seed 5 returns "Zeta". Seed 29 returns "Alpha-" plus RomanNumerals.Get(2).
            // Seed 60 takes index 60 % 29 = 2 and the numeral 60 / 29 + 1 = 3, which gives
            // "Gamma-" plus RomanNumerals.Get(3). The first pass has no suffix, so suffix
            // numbering starts at 2.
            if (seed < VALUES.Length)
                return VALUES[seed];
            else
                return VALUES[seed%VALUES.Length] + "-" + RomanNumerals.Get(1 + seed/VALUES.Length);
        }
    }
}
