using System;

using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    /// <summary>
    /// Performs common mathematical functions.
    /// </summary>
    internal static class MathHelper
    {
        /// <summary>
        /// Limits a value to the specified range and rounds it.
        /// </summary>
        /// <param name="value">The value to limit.</param>
        /// <param name="min">The lower range.</param>
        /// <param name="max">The upper range.</param>
        /// <returns>A value between <paramref name="min"/> and <paramref name="max"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Clamp(float value, float min, float max)
        {
            // NaN maps to 0, not to min.
            if (float.IsNaN(value))
                return 0;

            if (float.IsInfinity(value))
            {
                if (float.IsNegativeInfinity(value))
                    return min;

                return max;
            }

            if (value < min)
                return min;

            if (value > max)
                return max;

            // Only in-range values are rounded, using banker's rounding, so 2.5 becomes 2.
            return Math.Round(value);
        }
    }
}
