/*
 * Interpolates between two values converted to Int32, using the same 16-bit fixed-point weight as
 * the other animators. A conversion failure yields 0.
 */
using System;

using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    /// <summary>
    /// Computes an animation value between two integer values.
    /// </summary>
    public class IntegerAnimator : IAnimator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ComputeValue(object startValue, object endValue, float amount)
        {
            try
            {
                int initial = Convert.ToInt32(startValue);
                int difference = Convert.ToInt32(endValue);

                int weight = (int)MathHelper.Clamp(65536 * amount, 0, 65536);
                // The shift floors the step, so results lean toward the lower value. For example,
                // 0→3 at amount 0.5 gives 1, and 3→0 gives 3 + (-2) = 1.
                int wynik = initial + ((difference - initial) * weight >> 16);

                return wynik;
            }
            catch
            {
                return 0;
            }
        }
    }
}
