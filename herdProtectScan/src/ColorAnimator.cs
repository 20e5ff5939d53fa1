/*
 * Blends two colors channel by channel for property animations, using a 16-bit fixed-point weight
 * from MathHelper.Clamp. Alpha is not carried over, so every result, including the fallback
 * returned when a value is not a Color, is fully opaque.
 */
using System.Drawing;

using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    /// <summary>
    /// Computes an animation value between two colors.
    /// </summary>
    public class ColorAnimator : IAnimator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ComputeValue(object startValue, object endValue, float amount)
        {
            try
            {
                Color c1 = (Color)startValue;
                Color c2 = (Color)endValue;

                int rInitial = c1.R;
                int gInitial = c1.G;
                int bInitial = c1.B;
                int rFinal = c2.R;
                int gFinal = c2.G;
                int bFinal = c2.B;

                // For amount 0.5 the weight is 32768, so red going from 0 to 255 gives
                // 255*32768>>16 = 127. A NaN amount gives weight 0, which keeps the start color.
                int weight = (int)MathHelper.Clamp(65536 * amount, 0, 65536);

                int r = rInitial + ((rFinal - rInitial) * weight >> 16);
                int g = gInitial + ((gFinal - gInitial) * weight >> 16);
                int b = bInitial + ((bFinal - bInitial) * weight >> 16);

                return Color.FromArgb(r, g, b);
            }
            catch
            {
                return Color.FromArgb(10, 10, 10);
            }
        }
    }
}
