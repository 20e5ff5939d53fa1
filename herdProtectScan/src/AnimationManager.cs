using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace herdProtectScan
{
    /// <summary>
    /// Runs the animations added to it on a UI timer: each is started when added, pulsed with the
    /// time since its start until it is complete, then ended and dropped.
    /// </summary>
    public class AnimationManager : Component
    {
        private readonly List<Animation> animations = new List<Animation>();
        private readonly Timer timer = new Timer { Interval = 15 };

        public AnimationManager()
        {
            timer.Tick += timer_Tick;
        }

        public AnimationManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public void Add(Animation animation)
        {
            animation.StartTime = DateTime.Now;
            animation.Begin();
            animations.Add(animation);
            timer.Start();
        }

        public void Clear()
        {
            animations.Clear();
            timer.Stop();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            foreach (Animation animation in animations.ToArray())
            {
                if (!animation.IsComplete)
                {
                    animation.Pulse(DateTime.Now - animation.StartTime);
                }
                if (animation.IsComplete)
                {
                    animations.Remove(animation);
                    animation.End();
                }
            }
            if (animations.Count == 0)
            {
                timer.Stop();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
