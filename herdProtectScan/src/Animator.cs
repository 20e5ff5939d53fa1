/*
 * Declares numbered button visual states and an interface that blends a start and end value by an
 * amount.
 */
using System.Windows.Forms;

namespace herdProtectScan
{
    public enum CustomButtonState
    {
        Normal = 1,
        Hot = 2,
        Pressed = 3,
        Disabled = 4,
        Focused = 5
    }

    public interface IAnimator
    {
        object ComputeValue(object startValue, object endValue, float amount);
    }
}
