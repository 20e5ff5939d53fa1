using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System;
namespace calbeBex.Utilities
{
    /// <summary>
    /// GDI+ drawing helpers. Every method catches its own failures and returns a fallback value.
    /// </summary>
    internal sealed class GraphicUtils
    {
        [Flags()]
        public enum Corners
        {
            None = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 4,
            BottomRight = 8,
            All = TopLeft | TopRight | BottomLeft | BottomRight
        }

        /// <summary>
        /// Corner arcs run clockwise from top-left (180°, 270°, 0°, 90°). A corner left out of the
        /// flags adds a zero-length line at its point, so that corner stays square.
        /// </summary>
        public static GraphicsPath drawRoundRectangle(Rectangle r, int radius, Corners corners)
        {
            var path = new GraphicsPath();
            try
            {
                // Shrinks the bounds by one pixel so an outline drawn with a pen stays inside the
                // original rectangle.
                r.Width -= 1;
                r.Height -= 1;

                // The radius is clamped to the shrunk width and height. The arcs use it as their
                // full box size.
                if (radius > r.Width)
                    radius = r.Width;
                if (radius > r.Height)
                    radius = r.Height;

                if (radius <= 0)
                {
                    path.AddRectangle(r);
                }
                else if ((corners & Corners.TopLeft) == Corners.TopLeft)
                    path.AddArc(r.Left, r.Top, radius, radius, 180, 90);
                else
                    path.AddLine(r.Left, r.Top, r.Left, r.Top);
                if ((corners & Corners.TopRight) == Corners.TopRight)
                    path.AddArc(r.Right - radius, r.Top, radius, radius, 270, 90);
                else
                    path.AddLine(r.Right, r.Top, r.Right, r.Top);
                if ((corners & Corners.BottomRight) == Corners.BottomRight)
                    path.AddArc(r.Right - radius, r.Bottom - radius, radius, radius, 0, 90);
                else
                    path.AddLine(r.Right, r.Bottom, r.Right, r.Bottom);
                if ((corners & Corners.BottomLeft) == Corners.BottomLeft)
                    path.AddArc(r.Left, r.Bottom - radius, radius, radius, 90, 90);
                else
                    path.AddLine(r.Left, r.Bottom, r.Left, r.Bottom);
                path.CloseFigure();
            }
            catch { }
            return path;
        }

        internal static Bitmap ConvertBlackAndWhite(Bitmap Image)
        {
            var ap = new ColorMatrix();
            try
            {
                // Luma weights 0.30/0.59/0.11 sum to 1 and feed all three outputs, so each pixel
                // becomes gray. Example: (200,100,50) gives 60+59+5.5 = 124.5 per channel.
                ap.Matrix = new[] { new[] { (float)0.30, (float)0.30, (float)0.30, (float)0, (float)0 }, new[] { (float)0.59, (float)0.59, (float)0.59, (float)0, (float)0 }, new[] { (float)0.11, (float)0.11, (float)0.11, (float)0, (float)0 }, new[] { (float)0, (float)0, (float)0, (float)1, (float)0 }, new[] { (float)0, (float)0, (float)0, (float)0, (float)1 } };
            }
            catch { }
            return ap.Apply(Image);
        }

        internal static Bitmap SetImageOpacity(Image image, float opacity)
        {
            try
            {
                var bmp = new Bitmap(image.Width, image.Height);
                using (var g = Graphics.FromImage(bmp))
                {
                    var colormatrix = new System.Drawing.Imaging.ColorMatrix();
                    // Matrix33 scales alpha. For example, 0.5 halves every pixel's alpha and
                    // leaves colour unchanged.
                    colormatrix.Matrix33 = opacity;
                    var imgAttribute = new ImageAttributes();
                    imgAttribute.SetColorMatrix(colormatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    g.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttribute);
                }

                return bmp;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when encoding fails.
        /// </summary>
        public static string convertImageToBase64(Image image, ImageFormat format)
        {
            try
            {
                // Convert Image to byte[]
                using (var ms = new MemoryStream())
                {
                    image.Save(ms, format);
                    var imageBytes = ms.ToArray();
                    var base64String = Convert.ToBase64String(imageBytes);
                    ms.Close();
                    return base64String;
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Returns null for invalid base64 or bytes GDI+ cannot decode.
        /// </summary>
        public static Image convertBase64ToImage(string base64String)
        {
            try
            {
                var imgBytes = Convert.FromBase64String(base64String);

                // The stream stays open because the Image reads from it for its whole lifetime.
                var ms = new MemoryStream(imgBytes, 0, imgBytes.Length);
                {
                    ms.Write(imgBytes, 0, imgBytes.Length);
                    var image = Image.FromStream(ms, true);
                    return image;
                }                
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Returns a bitmap that keeps per-pixel alpha where the icon has it, or null on failure.
        /// </summary>
        public static Bitmap convertIconToAlphaBitmap(Icon ico)
        {
            try
            {
                NativeMethods.ICONINFO icoInfo;
                // GetIconInfo creates colour and mask bitmaps that the caller must delete.
                // FromHbitmap makes a managed copy first, so deleting both right after is allowed.
                NativeMethods.GetIconInfo(ico.Handle, out icoInfo);

                var icoBmp = Image.FromHbitmap(icoInfo.hbmColor);
                NativeMethods.DeleteObject(icoInfo.hbmColor);
                NativeMethods.DeleteObject(icoInfo.hbmMask);

                // Below 32 bits per pixel there is no alpha channel, so the plain conversion is
                // used.
                if (Image.GetPixelFormatSize(icoBmp.PixelFormat) < 32)
                    return ico.ToBitmap();

                BitmapData bmpData;
                var rect = new Rectangle(0, 0, icoBmp.Width, icoBmp.Height);

                bmpData = icoBmp.LockBits(rect, ImageLockMode.ReadOnly, icoBmp.PixelFormat);

                var resBmp = new Bitmap(bmpData.Width, bmpData.Height, bmpData.Stride, PixelFormat.Format32bppArgb, bmpData.Scan0);
                var IsAlpha = false;

                for (int j = 0, loopTo = bmpData.Height - 1; j <= loopTo; j++)
                {
                    for (int i = 0, loopTo1 = bmpData.Width - 1; i <= loopTo1; i++)
                    {
                        // Four bytes per pixel, and rows are Stride bytes apart. Pixel (i,j) is at
                        // Stride*j + 4*i.
                        Color pixel = Color.FromArgb(Marshal.ReadInt32(bmpData.Scan0, (bmpData.Stride * j) + 4 * i));
                        // Only partial alpha (1–254) counts. Icons with alpha values of only 0 and
                        // 255 go through ToBitmap instead.
                        if (pixel.A > 0 & pixel.A < 255)
                        {
                            IsAlpha = true;
                            break;
                        }
                    }

                    if (IsAlpha == true)
                        break;
                }

                var alphaBmp = IsAlpha ? new Bitmap(resBmp) : null;
                icoBmp.UnlockBits(bmpData);
                    
                if (IsAlpha)
                    return alphaBmp;

                return new Bitmap(ico.ToBitmap());
            }
            catch
            { }
            return null;
        }
        internal static Bitmap setImageCenter(Image image)
        {
            try
            {
                // A fixed 28×28 canvas. The image is scaled to 16×16 at (4,6), leaving 4 px left,
                // 8 px right and 6 px top and bottom.
                var bmp = new Bitmap(28, 28);
                using (var g = Graphics.FromImage(bmp))
                {
                    g.DrawImage(image, new Rectangle(4, 6, 16, 16));
                }
                return bmp;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Moves each channel toward 0 by a percentage of its value. Example: R=200 at 50% gives
        /// 200−100 = 100.
        /// </summary>
        public static Color darkenColor(Color colorIn, int percent)
        {
            try
            {
                // A percent outside 0–100 returns the input unchanged. This range also keeps every
                // channel within 0–255.
                if (percent < 0 || percent > 100)
                    return colorIn;

                var iAlpha = colorIn.A;
                var iRed = colorIn.R - (int)(colorIn.R / 100f * (float)percent);
                var iGreen = colorIn.G - (int)(colorIn.G / 100f * (float)percent);
                var iBlue = colorIn.B - (int)(colorIn.B / 100f * (float)percent);
                return Color.FromArgb(iAlpha, iRed, iGreen, iBlue);
            }
            catch { return colorIn; }
        }

        /// <summary>
        /// Moves each channel toward 255 by a percentage of its distance from 255. Example: R=100
        /// at 50% gives 100 + (int)77.5 = 177, truncated.
        /// </summary>
        public static Color lightenColor(Color colorIn, int percent)
        {
            try
            {
                if (percent < 0 || percent > 100)
                    return colorIn;
                var iAlpha = colorIn.A;
                var iRed = colorIn.R + (int)((255 - colorIn.R) / 100f * (float)percent);
                var iGreen = colorIn.G + (int)((255 - colorIn.G) / 100f * (float)percent);
                var iBlue = colorIn.B + (int)((255 - colorIn.B) / 100f * (float)percent);
                return Color.FromArgb(iAlpha, iRed, iGreen, iBlue);
            }
            catch { return colorIn; }
        }
    }
}
