using System.Drawing.Imaging;
using System.Drawing;
namespace calbeBex.Utilities
{
    /// <summary>
    /// Holds a jagged 5×5 colour matrix and draws an image through it into a new bitmap.
    /// </summary>
    internal class ColorMatrix
    {
        private float[][] bi;

        public virtual float[][] Matrix
        {
            get
            {
                return bi;
            }

            set
            {
                bi = value;
            }
        }

        /// <summary>
        /// Returns a same-size new bitmap. It returns null for a null input, or when Matrix is
        /// unset or not a valid GDI+ matrix.
        /// </summary>
        public virtual Bitmap Apply(Bitmap OriginalImage)
        {
            try
            {
                if (OriginalImage == null)
                    return null;

                var NewBitmap = new Bitmap(OriginalImage.Width, OriginalImage.Height);
                using (var NewGraphics = Graphics.FromImage(NewBitmap))
                {
                    var withBlock = new System.Drawing.Imaging.ColorMatrix(Matrix);
                    using (var cm = new ImageAttributes())
                    {
                        cm.SetColorMatrix(withBlock);
                        NewGraphics.DrawImage(OriginalImage, new Rectangle(0, 0, OriginalImage.Width, OriginalImage.Height), 0, 0, OriginalImage.Width, OriginalImage.Height, GraphicsUnit.Pixel, cm);
                    }
                }
                return NewBitmap;
            }
            catch
            {
                return null;
            }
        }
    }
}
