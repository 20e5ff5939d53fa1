using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    /// <summary>
    /// Defines an animation that applies a delay.
    /// </summary>
    public class DelayAnimation : Animation
    {
        /// <summary>
        /// Delay measured against the elapsed time the caller passes to Pulse; TimeSpan.Zero
        /// completes on the first pulse.
        /// </summary>
        private TimeSpan delay;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayAnimation"/> class.
        /// </summary>
        /// <param name="delay">The amount of time to delay the animation.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelayAnimation(TimeSpan delay)
        {
            this.delay = delay;
        }

        /// <summary>
        /// Prepares animation to begin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Begin()
        {
            // no-op
        }

        /// <summary>
        /// Computes animation state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Pulse(TimeSpan elapsed)
        {
            // Completion comes only through Pulse, since Begin never sets IsComplete, even for a
            // zero delay.
            if (elapsed >= this.delay)
                this.IsComplete = true;
        }

        /// <summary>
        /// Ends the animation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void End()
        {
            // no-op
        }
    }
}
