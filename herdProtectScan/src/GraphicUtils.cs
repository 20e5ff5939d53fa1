/*
 * Static helpers for drawing the UI: a rounded-rectangle outline, recoloring through GDI+ color
 * matrices (grayscale via the ColorMatrix wrapper, opacity directly), Base64 conversion of images,
 * an alpha-aware bitmap taken from an icon, padding a small image into a fixed box, and scaling a
 * color toward black or white. Each method catches its own exceptions and returns a fallback
 * instead of throwing: null, an empty string, the input color, or whatever path was built so far.
 * Callers must check results rather than rely on exceptions.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using calbeBex.Utilities;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace herdProtectScan
{
    internal sealed class GraphicUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GraphicsPath CreateRoundRect(Rectangle rectangle, int radius, Corners corners)
        {
            GraphicsPath path = new GraphicsPath();
            try
            {
                // Zero radius gives a plain rectangle. Like the rounded branch, it is one pixel
                // smaller in each direction, so Right and Bottom fall on the last pixel column and
                // row rather than one past them.
                if (radius == 0)
                {
                    path.AddRectangle(new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width - 1, rectangle.Height - 1));
                    path.CloseFigure();
                }
                else
                {
                    rectangle.Width -= 1;
                    rectangle.Height -= 1;

                    // The arc box can be no larger than the shrunk rectangle. For example, a 10×6
                    // rectangle becomes 9×5, so a radius of 8 is cut to 5.
                    if (radius > rectangle.Width)
                    {
                        radius = rectangle.Width;
                    }

                    if (radius > rectangle.Height)
                    {
                        radius = rectangle.Height;
                    }

                    if (radius <= 0)
                    {
                        path.AddRectangle(rectangle);
                    }
                    else if ((corners & Corners.TopLeft) == Corners.TopLeft)
                    {
                        path.AddArc(rectangle.Left, rectangle.Top, radius, radius, 180, 90);
                    }
                    else
                    {
                        path.AddLine(rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Top);
                    }

                    if ((corners & Corners.TopRight) == Corners.TopRight)
                    {
                        path.AddArc(rectangle.Right - radius, rectangle.Top, radius, radius, 270, 90);
                    }
                    else
                    {
                        path.AddLine(rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Top);
                    }

                    if ((corners & Corners.BottomRight) == Corners.BottomRight)
                    {
                        path.AddArc(rectangle.Right - radius, rectangle.Bottom - radius, radius, radius, 0, 90);
                    }
                    else
                    {
                        path.AddLine(rectangle.Right, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
                    }

                    if ((corners & Corners.BottomLeft) == Corners.BottomLeft)
                    {
                        path.AddArc(rectangle.Left, rectangle.Bottom - radius, radius, radius, 90, 90);
                    }
                    else
                    {
                        path.AddLine(rectangle.Left, rectangle.Bottom, rectangle.Left, rectangle.Bottom);
                    }

                    path.CloseFigure();
                }
            }
            catch { }
            return path;
        }

        [Flags]
        public enum Corners
        {
            None = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 4,
            BottomRight = 8,
            All = 15
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Bitmap ConvertToGrayScale(Bitmap bitmap)
        {
            ColorMatrix colorMatrix = new ColorMatrix();
            try
            {                
                    // GDI+ multiplies each pixel, as a row vector [R G B A 1], by this matrix.
                    // Every output color channel therefore becomes 0.3R + 0.59G + 0.11B, and alpha
                    // passes through. Pure red (255,0,0) becomes gray of about 76 in each channel.
                    colorMatrix.Value = new float[][]   {
                                             new float[]{0.3f, 0.3f, 0.3f, 0, 0},
                                             new float[]{0.59f, 0.59f, 0.59f, 0, 0},
                                             new float[]{0.11f, 0.11f, 0.11f, 0, 0},                                         
                                             new float[]{0, 0, 0, 1, 0},
                                             new float[]{0, 0, 0, 0, 1}};
            }
            catch { }

            return colorMatrix.TransformBitmap(bitmap);    
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Bitmap ChangeOpacity(Image img, float opacityvalue)
        {
            try
            {
                Bitmap bmp = new Bitmap(img.Width, img.Height); // Determining Width and Height of Source Image
                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    // A new GDI+ ColorMatrix starts as the identity, so setting only Matrix33
                    // scales alpha and leaves color untouched. A value of 0.5 turns a fully opaque
                    // pixel into roughly half alpha, and 0 makes it invisible.
                    System.Drawing.Imaging.ColorMatrix colormatrix = new System.Drawing.Imaging.ColorMatrix();
                    colormatrix.Matrix33 = opacityvalue;
                    ImageAttributes imgAttribute = new ImageAttributes();
                    imgAttribute.SetColorMatrix(colormatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    graphics.DrawImage(img, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAttribute);
                }
                return bmp;
            }
            catch { return null; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string imgToBase64(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Convert Image to byte[]
                    image.Save(ms, format);
                    byte[] imageBytes = ms.ToArray();

                    // Convert byte[] to Base64 String
                    string base64String = Convert.ToBase64String(imageBytes);
                    ms.Close();
                    return base64String;
                }
            }
            catch 
            {
                return "";
            }
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image base64ToImage(string base64String)
        {
            Image image = null;
            try
            {
                // Convert Base64 String to byte[]
                byte[] imageBytes = Convert.FromBase64String(base64String);
                // The stream stays open because the Image reads from it for its whole lifetime.
                MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
                {

                    // Convert byte[] to Image
                    ms.Write(imageBytes, 0, imageBytes.Length);
                    // Passing true keeps any color management data embedded in the image.
                    // Malformed Base64 or unreadable image data ends in the catch and returns
                    // null.
                    image = Image.FromStream(ms, true);
                    return image;
                }
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap iconToBitmap(Icon icon)
        {
            try
            {
                NativeMethods.ICONINFO iconInfo;
                iconInfo = default(NativeMethods.ICONINFO);
                // GetIconInfo hands back separate color and mask bitmap handles. Both handles are
                // deleted right after the color one is wrapped into bmp, so only bmp is used from
                // here on.
                NativeMethods.GetIconInfo(icon.Handle, out iconInfo);

                Bitmap bmp = System.Drawing.Image.FromHbitmap(iconInfo.hbmColor);

                NativeMethods.DeleteObject(iconInfo.hbmColor);
                NativeMethods.DeleteObject(iconInfo.hbmMask);

                // Fewer than 32 bits per pixel cannot carry per-pixel alpha, so the icon's
                // standard conversion is used instead.
                if (Image.GetPixelFormatSize(bmp.PixelFormat) < 32)
                    return icon.ToBitmap();

                System.Drawing.Imaging.BitmapData bmpData;
                Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                bmpData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);

                // Rewraps the same locked pixel memory as 32bpp ARGB so the alpha bytes become
                // readable. This bitmap reads straight from the locked buffer.
                Bitmap dstBitmap = new Bitmap(bmpData.Width, bmpData.Height, bmpData.Stride, System.Drawing.Imaging.PixelFormat.Format32bppArgb, bmpData.Scan0);

                bool isAlpha = false;
                for (int i = 0; i <= bmpData.Height - 1; i++)
                {
                    for (int j = 0; j <= bmpData.Width - 1; j++)
                    {
                        // Each pixel is four bytes at Stride*row + 4*column; with a stride of 128,
                        // row 2 column 3 sits at byte 268. Reading it as one Int32 yields the
                        // value in the ARGB order that Color.FromArgb expects.
                        Color pixelColor = Color.FromArgb(System.Runtime.InteropServices.Marshal.ReadInt32(bmpData.Scan0, (bmpData.Stride * i) + (4 * j)));
                        // Only a partly transparent pixel counts. An icon whose alpha bytes are
                        // each 0 or 255 is treated as having no real alpha channel, and the search
                        // stops at the first hit.
                        if (pixelColor.A > 0 & pixelColor.A < 255)
                        {
                            isAlpha = true;
                            break;
                        }
                    }
                    if (isAlpha)
                        break;
                }

                // The copy is taken before UnlockBits because dstBitmap points into the locked
                // buffer.
                Bitmap alphaBitmap = isAlpha ? new Bitmap(dstBitmap) : null;
                bmp.UnlockBits(bmpData);

                if (isAlpha)
                    return alphaBitmap;
                else
                    return new Bitmap(icon.ToBitmap());
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Bitmap insertToSpacedBox(Image image)
        {
            try
            {
                // Draws the image scaled to 16×16 onto a 28×28 canvas at (4,6). This leaves 4
                // pixels on the left, 8 on the right, and 6 above and below, with the rest of the
                // canvas transparent.
                Bitmap bmp = new System.Drawing.Bitmap(28, 28);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.DrawImage(image, new Rectangle(4, 6, 16, 16));
                }

                return bmp;
            }
            catch { return null; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color Darken(Color color, int tint)
        {
            try
            {
                // Tint is a percentage. Values outside 0 to 100 leave the color unchanged, which
                // also keeps every channel within 0 to 255.
                if (tint < 0 || tint > 100)
                {
                    return color;
                }

                int alpha = color.A;
                // Each channel loses tint percent of itself, truncated toward zero. For example, R
                // 200 with tint 25 loses (int)(2 * 25) = 50 and becomes 150; alpha is kept.
                int Red = color.R - (int)((color.R / 100f) * tint);
                int Green = color.G - (int)((color.G / 100f) * tint);
                int Blue = color.B - (int)((color.B / 100f) * tint);

                return Color.FromArgb(alpha, Red, Green, Blue);
            }
            catch
            {
                return color;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color Lighten(Color color, int tint)
        {
            try
            {
                if (tint < 0 || tint > 100)
                {
                    return color;
                }

                int alpha = color.A;
                // Each channel gains tint percent of its distance to 255. For example, R 55 with
                // tint 50 gains (int)(2 * 50) = 100 and becomes 155, and tint 100 gives white.
                int Red = color.R + (int)(((255 - color.R) / 100f) * tint);
                int Green = color.G + (int)(((255 - color.G) / 100f) * tint);
                int Blue = color.B + (int)(((255 - color.B) / 100f) * tint);

                return Color.FromArgb(alpha, Red, Green, Blue);
            }
            catch
            {
                return color;
            }
        }
    }
}
