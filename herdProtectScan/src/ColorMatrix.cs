/*
 * Holds a 5×5 color matrix and redraws a bitmap through GDI+ with it. It also declares an abstract
 * animation base whose start time and completion flag subclasses drive through Begin, Pulse and
 * End.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace herdProtectScan
{
    /// <summary>
    /// Shares its name with the GDI+ class, so the code below must write
    /// System.Drawing.Imaging.ColorMatrix in full to reach that one.
    /// </summary>
    class ColorMatrix
    {
        private float[][] _value;

        public virtual float[][] Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Value must hold a 5×5 array before this is called. A null image, or any exception while
        /// building the matrix or drawing, gives null. Otherwise the result is a new bitmap of the
        /// same size that the caller owns.
        /// </summary>
        public virtual Bitmap TransformBitmap(Bitmap image)
        {
            try
            {
                if (image == null)
                {
                    return null;
                }

                Bitmap processedImage = new Bitmap(image.Width, image.Height);

                using (Graphics g = Graphics.FromImage(processedImage))
                {
                    System.Drawing.Imaging.ColorMatrix cm = new System.Drawing.Imaging.ColorMatrix(Value);
                    using (ImageAttributes attributes = new ImageAttributes())
                    {
                        attributes.SetColorMatrix(cm);
                        g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                    }
                }
                return processedImage;
            }
            catch { return null; }
        }
    }
    public abstract class Animation
    {
        private DateTime _startTime;
        private bool _elapsed;

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            internal set
            {
                _startTime = value;
            }
        }

        public bool IsComplete
        {
            get
            {
                return _elapsed;
            }
            protected set
            {
                _elapsed = value;
            }
        }

        public abstract void Begin();

        public abstract void Pulse(TimeSpan elapsed);

        public abstract void End();
    }
}
