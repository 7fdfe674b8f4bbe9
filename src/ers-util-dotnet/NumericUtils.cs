/*
 * Treats numbers within a fixed absolute tolerance of 0.00001 of zero as zero, for float, double
 * and decimal.
 */
using System;

namespace Ers.Util
{
    public class NumericUtils
    {
        public static bool IsNonZero(float value)
        {
            var absValue = Math.Abs(value);
            // Example: 0.000005 counts as zero, and -0.00002 counts as non-zero.
            return absValue >= 0.00001f;
        }

        public static bool IsNonZero(double value)
        {
            var absValue = Math.Abs(value);
            return absValue >= 0.00001;
        }

        public static bool IsNonZero(decimal value)
        {
            var absValue = Math.Abs(value);
            return absValue >= 0.00001m;
        }
    }
}
