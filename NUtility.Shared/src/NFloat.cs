using System;

namespace NUtility.Shared
{
    /// <summary>
    /// Collection of helper methods for float value types.
    /// </summary>
    public static class NFloat
    {
        /// <summary>
        /// Smallest usable float value.
        /// </summary>
        public const float Epsilon = 0.000001f;

        /// <summary>
        /// Smallest usable negative float value.
        /// </summary>
        public const float NegEpsilon = -0.000001f;

        /// <summary>
        /// Returns true if the float value is near absolute zero.
        /// </summary>
        /// <param name="value">Input value.</param>
        public static bool IsNearZero(this float value)
        {
            return (value < Epsilon && value > NegEpsilon);
        }

        /// <summary>
        /// Returns true if the two input values are near each other using the smallest epsilon possible.
        /// </summary>
        public static bool NearEquals(this float a, float b)
        {
            // The comparison is strict, so a difference of exactly Epsilon is not equal. NaN
            // always gives false.
            return (Math.Abs(a - b) < Epsilon);
        }

        /// <summary>
        /// Returns true if the two input values are near each other using supplied epsilon.
        /// </summary>
        public static bool NearEquals(this float a, float b, float epsilon)
        {
            return (Math.Abs(a - b) < epsilon);
        }
    }
}
