using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    /// <summary>
    /// Animates a property of an object.
    /// </summary>
    public class PropertyAnimation : Animation
    {
        protected object instance;
        protected object startValue;
        protected object endValue;
        protected string propertyName;
        protected PropertyInfo propertyInfo;
        protected IAnimator animator;
        protected TimeSpan duration;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAnimation"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyAnimation(string propertyName, object instance,
            object endValue, TimeSpan duration, IAnimator animator)
        {
            // Any failure here, including a missing property or an end value that cannot convert,
            // is swallowed and leaves later fields unset.
            try
            {
                if (string.IsNullOrEmpty(propertyName))
                    throw new ArgumentNullException("propertyName");

                if (instance == null)
                    throw new ArgumentNullException("instance");

                this.propertyName = propertyName;
                this.instance = instance;
                // GetProperty returns null for an unknown name, which makes the next line throw
                // into the empty catch.
                this.propertyInfo = instance.GetType().GetProperty(propertyName);
                // The end value is converted to the property's type up front, so End can assign it
                // without further conversion.
                this.endValue = Convert.ChangeType(endValue, propertyInfo.PropertyType);
                this.animator = animator;
                this.duration = duration;
            }
            catch
            {
            }
        }

        /// <summary>
        /// An animation with no duration: it completes at once and End sets the end value.
        /// </summary>
        public PropertyAnimation(string propertyName, object instance, object endValue)
            : this(propertyName, instance, endValue, TimeSpan.Zero, null)
        {
        }

        /// <summary>
        /// Prepares animation to begin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Begin()
        {
            try
            {
                // With no animator or a zero duration the animation counts as complete and Pulse
                // never runs; End still assigns the end value.
                if (this.animator == null || this.duration == TimeSpan.Zero)
                {
                    this.IsComplete = true;
                }
                else
                {
                    // Get the initial value of the property
                    this.startValue = this.propertyInfo.GetValue(this.instance, null);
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
                if (elapsed >= this.duration)
                {
                    IsComplete = true;
                }
                else
                {
                    // Fraction of the duration passed, from 0 up to just under 1; for example 150
                    // ms of 600 ms gives 0.25.
                    float amount = (float)elapsed.Ticks / (float)this.duration.Ticks;
                    // Compute the new value of the property
                    object value = this.animator.ComputeValue(this.startValue, this.endValue, amount);
                    // The animator can return a type other than the property's, such as double for
                    // a float, so the result is converted before assignment.
                    value = Convert.ChangeType(value, propertyInfo.PropertyType);
                    // Set the value of the property
                    this.propertyInfo.SetValue(this.instance, value, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ends the animation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void End()
        {
            // Not guarded, so an unresolved property throws from here; AnimationSequence callers
            // catch it.
            this.propertyInfo.SetValue(this.instance, this.endValue, null);
        }
    }
}
