/*
 * Passes values below a threshold through unchanged, compresses larger ones with a square-root
 * curve, and mirrors negative inputs and thresholds around zero.
 */
using System;

namespace NUtility.Shared
{
    public static class DiminishingReturns {
        /// <summary>
        /// Returns the epowered
        /// </summary>
        public static double Get(double value, double startScalingAt, double scalingMagnitude = 8) {
            if (value < 0) {
                return -Get(-value, startScalingAt, scalingMagnitude);
            }
            if (startScalingAt < 0) {
                return -Get(value, -startScalingAt, scalingMagnitude);
            }

            // Default magnitude 8, start 10: value 10 stays 10 and value 30 becomes 10*(5-1)/2 =
            // 20.
            return value < startScalingAt ? value : startScalingAt*(Math.Sqrt(scalingMagnitude*(value/startScalingAt) + 1) - 1)/2;
        }
    }
}
