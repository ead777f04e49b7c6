/*
 * Maps the KmlImgFormat choice to the values needed to write and reference an image: background
 * colour, GDI+ ImageFormat, file extension and a MIME string. Each method switches on the same two
 * values, PNG and JPEG, so a new format has to be added to all four. Three of them throw
 * NotImplementedException for any other value, while GetBackgroundColor falls back to white.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    internal class ImageFormatHelper
    {
        #region Constants

        internal const string PngExtension = ".png";
        internal const string JpegExtension = ".jpeg";
        #endregion

        /// <summary>
        /// PNG gets Color.Empty, whose ARGB components are all zero and so fully transparent; JPEG
        /// and any other value get white.
        /// </summary>
        internal static Color GetBackgroundColor(KmlImgFormat imageFormat)
        {
            Color clippingGraphic;
            switch (imageFormat)
            {
                case KmlImgFormat.Png:
                    clippingGraphic = Color.Empty;
                    break;
                case KmlImgFormat.Jpeg:
                    clippingGraphic = Color.White; // JPG is always opaque (and ignores alpha layers).
                    break;
                default:
                    clippingGraphic = Color.White;
                    break;
            }

            return clippingGraphic;
        }

        /// <summary>
        /// Gives the System.Drawing encoder format for saving; unlike GetBackgroundColor, an
        /// unknown value throws rather than defaulting.
        /// </summary>
        internal static ImageFormat GetImageFormat(KmlImgFormat imageFormat)
        {
            ImageFormat exportImgFormat;
            switch (imageFormat)
            {
                case KmlImgFormat.Png:
                    exportImgFormat = ImageFormat.Png;
                    break;
                case KmlImgFormat.Jpeg:
                    exportImgFormat = ImageFormat.Jpeg;
                    break;
                default: throw new NotImplementedException(string.Format(@"Internal error {0}", CodesForInternalErrors.INT_ERR_676, imageFormat));
            }

            return exportImgFormat;
        }

        /// <summary>
        /// JPEG maps to ".jpeg", not ".jpg", so file names built from this use the four-letter
        /// form.
        /// </summary>
        internal static string GetFileExtension(KmlImgFormat imageFormat)
        {
            string extImg;
            switch (imageFormat)
            {
                case KmlImgFormat.Png:
                    extImg = PngExtension;
                    break;
                case KmlImgFormat.Jpeg:
                    extImg = JpegExtension;
                    break;
                default: throw new NotImplementedException(string.Format(@"Internal error {0}", CodesForInternalErrors.INT_ERR_676, imageFormat));
            }

            return extImg;
        }

        /// <summary>
        /// Returns a fixed label per format, in the same two-way pattern as GetFileExtension.
        /// </summary>
        internal static string GetMimeType(KmlImgFormat imageFormat)
        {
            string mimeType;
            switch (imageFormat)
            {
                case KmlImgFormat.Png:
                    mimeType = "png-mime-type";
                    break;
                case KmlImgFormat.Jpeg:
                    mimeType = "jpeg-mime-type";
                    break;
                default: throw new NotImplementedException(string.Format(@"Internal error {0}", CodesForInternalErrors.INT_ERR_676, imageFormat));
            }

            return mimeType;
        }
    }
}
