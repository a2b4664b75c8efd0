using System;

namespace NUtility.Shared
{
    /// <summary>
    /// Collection of helper methods for double value types.
    /// </summary>
    public static class NDouble
    {
        /// <summary>
        /// Smallest usable double value.
        /// </summary>
        public const double Epsilon = 5e-324;

        /// <summary>
        /// Smallest usable negative double value.
        /// </summary>
        public const double NegEpsilon = -5e-324;

        /// <summary>
        /// Returns true if the double value is near absolute zero.
        /// </summary>
        /// <param name="value">Input value.</param>
        public static bool IsNearZero(this double value)
        {
            return (value < Epsilon && value > NegEpsilon);
        }

        /// <summary>
        /// Returns true if the two input values are near each other using the smallest epsilon possible.
        /// </summary>
        public static bool NearEquals(this double a, double b)
        {
            // With this epsilon the difference must be exactly zero, so this is exact equality.
            // NaN always gives false.
            return (Math.Abs(a - b) < Epsilon);
        }

        /// <summary>
        /// Returns true if the two input values are near each other using supplied epsilon.
        /// </summary>
        public static bool NearEquals(this double a, double b, double epsilon)
        {
            // The comparison is strict, so a difference equal to epsilon is not near.
            return (Math.Abs(a - b) < epsilon);
        }
    }
}
