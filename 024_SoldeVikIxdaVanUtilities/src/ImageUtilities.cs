/*
 * Works on images for export. CreateEMF records caller drawing into an enhanced metafile and
 * stores it through SaveTo in a temp file from FileUtilities, while the other helpers convert or
 * save bitmaps. The screen's device context, opened from a null window handle, is the reference
 * device for the metafile and the DPI source for himetric conversion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace SoldeVik.IxdaVan.Utilities
{
    public static class ImageUtilities
    {
        private const int HimetricPerInch = 2540; //2540 himetric per inch. 

        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters")]
        public static string CreateEMF(RectangleF bounds, Action<Graphics> fillAction)
        {
            string filePath;
            // The reference HDC is taken here and released only after the metafile has been
            // recorded, saved and disposed.
            using (Graphics screenGraphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                var hdc = screenGraphics.GetHdc();

                using (var meta = new Metafile(hdc, bounds, MetafileFrameUnit.Pixel, EmfType.EmfOnly))
                {
                    // The Graphics is disposed before saving so that the recorded drawing is
                    // complete in the metafile.
                    using (Graphics g = Graphics.FromImage(meta))
                    {
                        fillAction(g);
                    }

                    filePath = FileUtilities.GetTempFileName(".emf");
                    meta.SaveTo(filePath);
                }

                screenGraphics.ReleaseHdc(hdc);
            }
            return filePath;
        }

        /// <summary>
        /// The first GetEnhMetaFileBits call, with no buffer, returns the byte count, and the
        /// second fills a buffer of that size. Write failures are rethrown wrapped, with the path
        /// in the message.
        /// </summary>
        public static void SaveTo(this Metafile meta, string path)
        {
            // Get the enhanced metafile handle
            var henhmetafile = meta.GetHenhmetafile();

            // Get the size of the buffer required to save the file.
            var bufferSize = GDI.GetEnhMetaFileBits(henhmetafile, 0, null);

            // Get the bytes of the file
            byte[] bytes = new byte[bufferSize];
            GDI.GetEnhMetaFileBits(henhmetafile, bufferSize, bytes);

            // Save the bytes of the metafile to the specified path
            try
            {
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception e)
            {
                throw new Exception($"Unable to write metafile to file '{path}'", e);
            }
        }

        public static string ToBase64String(this Bitmap image)
        {
            ImageConverter converter = new ImageConverter();
            var bytes = (byte[])converter.ConvertTo(image, typeof(byte[]));
            // ImageConverter supplies the image bytes, and the fixed prefix turns the Base64 text
            // into a data URI.
            return "data:image/bmp;base64," + Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Copies the pixels and rebuilds the image at 96 dpi on both axes, so only the size in
        /// device-independent units changes: 600 px at 300 dpi goes from 192 to 600 units wide.
        /// </summary>
        public static BitmapSource ConvertBitmapTo96Dpi(this BitmapImage bitmapImage)
        {
            const double dpi = 96;
            int width = bitmapImage.PixelWidth;
            int height = bitmapImage.PixelHeight;

            int stride = width * bitmapImage.Format.BitsPerPixel;
            byte[] pixelData = new byte[stride * height];
            bitmapImage.CopyPixels(pixelData, stride, 0);

            return BitmapSource.Create(width, height, dpi, dpi, bitmapImage.Format, null, pixelData, stride);
        }

        /// <summary>
        /// Collects distinct pixel values with GetPixel, so cost grows with width × height.
        /// </summary>
        public static ICollection<Color> GetColors(this Bitmap bitmap)
        {
            var colors = new HashSet<Color>();

            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    colors.Add(bitmap.GetPixel(i, j));
                }
            }

            return colors;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False positive")]
        public static void SaveAs24bppRgb(this Bitmap image, string path, Action<Bitmap> fillAction = null)
        {
            // Drawing onto a 24bpp target drops alpha. fillAction then draws over the copied image
            // before it is saved as BMP, and the target is disposed.
            using (var targetBitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb))
            {
                using (var graphics = Graphics.FromImage(targetBitmap))
                {
                    graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
                }

                fillAction?.Invoke(targetBitmap);

                targetBitmap.Save(path, ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// Uses the screen's vertical DPI, so 2540 himetric at 96 dpi gives 96. Math.Round rounds a
        /// half to the even neighbour.
        /// </summary>
        public static double HimetricsToPixels(double himetrics)
        {
            using (Graphics screenGraphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                double dpi = screenGraphics.DpiY;
                double widthPixels = himetrics * dpi / HimetricPerInch;
                return Math.Round(widthPixels);
            }
        }
    }
}
