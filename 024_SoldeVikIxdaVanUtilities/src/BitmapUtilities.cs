/*
 * Moves images between WPF BitmapSource and GDI+ Bitmap and makes small pixel edits on GDI+
 * bitmaps. Edits return a clone or a new bitmap that the caller owns, and Superimpose also makes
 * smallBmp transparent in place. Per-pixel work walks column by column with GetPixel and SetPixel.
 * The conversions hand raw LockBits buffers to WPF pixel APIs, so both sides need matching pixel
 * layouts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Windows;
using System.Drawing.Drawing2D;
using System.IO;

namespace SoldeVik.IxdaVan.Utilities
{
    public static class BitmapUtilities
    {
        /// <summary>
        /// Round-trips through an in-memory PNG: the source is encoded as one frame and GDI+
        /// decodes the bytes.
        /// </summary>
        public static Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            Bitmap bitmap;
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                bitmap = new Bitmap(outStream);
            }
            return bitmap;
        }

        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Drawing.Graphics.DrawString(System.String,System.Drawing.Font,System.Drawing.Brush,System.Drawing.RectangleF)")]
        public static Bitmap DrawNumber(Bitmap originBmp, int count)
        {
            // Works on a full clone with the same pixel format, so originBmp stays unchanged.
            Bitmap bmp = originBmp.Clone(new Rectangle(0, 0, originBmp.Width, originBmp.Height), originBmp.PixelFormat);

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CompositingMode = CompositingMode.SourceOver;
                // The count is drawn in white 6.75-point bold sans-serif over the existing pixels,
                // inside a 6×9 box whose left edge is at x = 8.
                Rectangle rect = new Rectangle(8, 0, 6, 9);
                g.DrawString(count.ToString(), new Font(FontFamily.GenericSansSerif, 6.75f, System.Drawing.FontStyle.Bold), new SolidBrush(Color.White), rect);
            }
            return bmp;
        }

        /// <summary>
        /// Scans each column top to bottom, starting with the left column, and returns the first
        /// pixel with alpha 255; if no pixel is fully opaque, or the bitmap is empty, black comes
        /// back.
        /// </summary>
        public static Color GetMainColor(Bitmap source)
        {
            for (int i = 0; i < source.Width; i++)
            {
                for (int j = 0; j < source.Height; j++)
                {
                    Color color = source.GetPixel(i, j);
                    if (color.A == 255)
                    {
                        return color;
                    }
                }
            }
            return Color.Black;
        }

        public static Bitmap ReplaceColor(Bitmap source, Color toReplace, Color replacement)
        {
            // Each pixel equal to toReplace under Color equality becomes replacement; every other
            // pixel is copied with its alpha.
            Bitmap result = new Bitmap(source.Width, source.Height);

            for (int i = 0; i < source.Width; i++)
            {
                for (int j = 0; j < source.Height; j++)
                {
                    Color color = source.GetPixel(i, j);
                    result.SetPixel(i, j, color == toReplace ? replacement : color);
                }
            }
            return result;
        }

        /// <summary>
        /// Recolors by alpha alone: a pixel with alpha above 0 takes replacement's RGB and keeps
        /// its alpha, so (128, 10, 20, 30) with red becomes (128, 255, 0, 0). Fully transparent
        /// pixels become transparent black.
        /// </summary>
        public static Bitmap ReplaceColor1(Bitmap source, Color toReplace, Color replacement)
        {
            var result = new Bitmap(source);
            for (int i = 0; i < source.Width; i++)
            {
                for (int j = 0; j < source.Height; j++)
                {
                    Color color = source.GetPixel(i, j);
                    if (color.A > 0)
                    {
                        result.SetPixel(i, j, Color.FromArgb(color.A, replacement));
                    }
                    else
                    {
                        result.SetPixel(i, j, Color.FromArgb(0, 0, 0, 0));
                    }
                }
            }
            return result;
        }

        public static Bitmap ReplaceColor2(Bitmap original, Color oldColor, Color newColor)
        {
            Bitmap bmp = new Bitmap(original.Width, original.Height, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(bmp);

            // One entry per alpha from 0 to 255 maps oldColor's RGB to newColor's RGB at the same
            // alpha, so partly transparent pixels are recolored too. Reassigning the parameters
            // inside the loop changes only their alpha.
            ColorMap[] colorMap = new ColorMap[256];

            for (int alpha = 0; alpha <= 255; alpha++)
            {
                colorMap[alpha] = new ColorMap();
                oldColor = Color.FromArgb(alpha, oldColor.R, oldColor.G, oldColor.B);
                newColor = Color.FromArgb(alpha, newColor.R, newColor.G, newColor.B);
                colorMap[alpha].OldColor = oldColor;
                colorMap[alpha].NewColor = newColor;
            }

            ImageAttributes attributes;

            attributes = new ImageAttributes();
            attributes.SetRemapTable(colorMap);

            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
                 0, 0, original.Width, original.Height,
                 GraphicsUnit.Pixel, attributes);

            g.Dispose();

            return bmp;
        }

        public static Bitmap Superimpose(Bitmap largeBmp, Bitmap smallBmp)
        {
            Bitmap bmp = largeBmp.Clone(new Rectangle(0, 0, largeBmp.Width, largeBmp.Height), largeBmp.PixelFormat);
            // MakeTransparent alters the caller's smallBmp.
            smallBmp.MakeTransparent();

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CompositingMode = CompositingMode.SourceOver;
                // Only smallBmp's top-left 16×16 region is drawn, at the same spot on the clone;
                // SourceOver lets its transparent pixels show the large image through.
                var rectSource = new Rectangle(0, 0, 16, 16);
                g.DrawImage(smallBmp, rectSource, rectSource, GraphicsUnit.Pixel);
            }
            return bmp;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will dispose bitmap manually")]
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            // Create reads the locked buffer through Scan0 with size Stride × Height, so
            // UnlockBits must come after it. Freeze makes the result immutable and usable from
            // other threads.
            var bitampData = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, bitmap.PixelFormat);

            var result = BitmapSource.Create(bitampData.Width, bitampData.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution,
                System.Windows.Media.PixelFormats.Bgr24, null, bitampData.Scan0, bitampData.Stride * bitampData.Height, bitampData.Stride);
            result.Freeze();

            bitmap.UnlockBits(bitampData);
            return result;
        }

        public static Bitmap ToBitmap(this BitmapSource source)
        {
            // The source's bytes go into a 32bpp premultiplied ARGB buffer without conversion;
            // Int32Rect.Empty asks CopyPixels for the whole image.
            var wb_ = new Bitmap(source.PixelWidth, source.PixelHeight, PixelFormat.Format32bppPArgb);
            var e = wb_.LockBits(
                new Rectangle(System.Drawing.Point.Empty, wb_.Size),
                ImageLockMode.WriteOnly,
                wb_.PixelFormat);
            source.CopyPixels(
                Int32Rect.Empty,
                e.Scan0,
                e.Stride * e.Height,
                e.Stride);
            wb_.UnlockBits(e);
            return wb_;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will dispose bitmap manually")]
        public static void Update(this WriteableBitmap writableBitmap, Bitmap bitmap)
        {
            // The target rectangle takes the GDI+ bitmap's size, so writableBitmap must be at
            // least that large.
            var bitampData = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            writableBitmap.Lock();
            writableBitmap.WritePixels(new Int32Rect(0, 0, bitmap.Width, bitmap.Height), bitampData.Scan0, bitampData.Stride * bitampData.Height, bitampData.Stride);
            writableBitmap.Unlock();
            bitmap.UnlockBits(bitampData);
        }
    }
}
