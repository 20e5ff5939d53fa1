/*
 * Interpolates between two values converted to double, with progress snapped to steps of 1/65536
 * by MathHelper.Clamp. A conversion failure yields a boxed int 0, not a double.
 */
using System;

using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    /// <summary>
    /// Computes an animation value between two double values.
    /// </summary>
    public class DoubleAnimator : IAnimator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ComputeValue(object startValue, object endValue, float amount)
        {
            try
            {
                double initial = Convert.ToDouble(startValue);
                double difference = Convert.ToDouble(endValue);

                int weight = (int)MathHelper.Clamp(65536 * amount, 0, 65536);
                // From 10 to 20 at amount 0.25: 10 + 10*16384/65536 = 12.5.
                Double wynik = initial + (difference - initial) * weight / 65536;

                return wynik;
            }
            catch
            {
                return 0;
            }
        }
    }
}
