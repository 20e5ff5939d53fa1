using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    /// <summary>
    /// Defines a sequence of animations that are run one after the other.
    /// </summary>
    public sealed class AnimationSequence : Animation
    {
        /// <summary>
        /// Holds the animations still to run, in the order given; Begin takes from the front and
        /// End drains what remains.
        /// </summary>
        private Queue<Animation> queue;
        private Animation currentAnimation;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationSequence"/> class.
        /// </summary>
        /// <param name="animations">The animations.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnimationSequence(params Animation[] animations)
        {
            if (animations == null)
                return;

            // A null array leaves the queue null, so Begin and End hit a null reference that their
            // empty catch blocks swallow.
            this.queue = new Queue<Animation>(animations);
        }

        /// <summary>
        /// Starts the animation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Begin()
        {
            try
            {
                // Animations that finish inside their own Begin are ended at once and skipped, so
                // a run of zero-duration steps completes within a single call.
                while (true)
                {
                    // Check if last animation was last
                    if (queue.Count == 0)
                    {
                        this.IsComplete = true;
                        break;
                    }
                    // Go to the next animation
                    this.currentAnimation = queue.Dequeue();
                    // Each child times itself from when it is dequeued, not from when the sequence
                    // began.
                    this.currentAnimation.StartTime = DateTime.Now;
                    this.currentAnimation.Begin();
                    if (!this.currentAnimation.IsComplete)
                    {
                        break;
                    }

                    this.currentAnimation.End();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Computes animation state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Pulse(TimeSpan elapsed)
        {
            try
            {
                // The elapsed value passed in is ignored and recomputed from the current child's
                // start time, so each child sees time from zero.
                elapsed = DateTime.Now - this.currentAnimation.StartTime;
                this.currentAnimation.Pulse(elapsed);
                if (this.currentAnimation.IsComplete)
                {
                    this.currentAnimation.End();
                    this.currentAnimation = null;
                    // Begin moves on to the next child and marks the sequence complete once the
                    // queue is empty.
                    Begin();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forces the animation to end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void End()
        {
            try
            {
                // Forcing the end runs every remaining child's End in order, so each property
                // lands on its final value.
                while (this.currentAnimation != null)
                {
                    this.currentAnimation.End();
                    this.currentAnimation = queue.Count > 0 ? queue.Dequeue() : null;
                }
            }
            catch
            {
            }
        }
    }
}
