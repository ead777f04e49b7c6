using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.Common.Utils
{
    public static class ImageConverter
    {

        public static Image Base64ToImage(string base64Image)
        {
            if (string.IsNullOrEmpty(base64Image)) return null;

            try
            {
                byte[] data = Convert.FromBase64String(HttpUtility.HtmlDecode(base64Image));

                using (var mem = new MemoryStream(data))
                {
                    var image = Image.FromStream(mem);
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                    return image;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "ImageConverter.Base64ToImage()");
            }

            return null;
        }

        /// <summary>
        /// Converts the given image to a base64 string representing that image. 
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static string ImageToBase64(Image image)
        {
            return ImageToBase64(image, ImageFormat.Png);
        }

        /// <summary>
        /// Converts the given image to a string representing that image. 
        /// </summary>
        /// <param name="image"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ImageToBase64(Image image, ImageFormat format)
        {
            using (var ms = new MemoryStream())
            {
                try
                {
                    // Convert Image to byte[]
                    image.Save(ms, format);

                    var imageBytes = ms.ToArray();

                    // Convert byte[] to Base64 String
                    return Convert.ToBase64String(imageBytes, Base64FormattingOptions.InsertLineBreaks);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "ImageConverter.ImageToBase64()");
                }
            }

            return string.Empty;
        }
    }
}
