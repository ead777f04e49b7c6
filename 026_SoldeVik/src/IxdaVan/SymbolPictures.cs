/*
 * Takes an image embedded as base64 in an SVG string and hands it to an ArcGIS picture symbol
 * through a temporary file. The marker, line and fill extension methods each pass their symbol's
 * create-from-file method to the shared SetPicture. SetPicture finds the data-URI href, maps its
 * image subtype to a picture type, can remap colours with System.Drawing and re-encode the image,
 * writes the bytes to a temp file, then calls the delegate. Without a match it returns silently,
 * and an unrecognised type is logged.
 */
using System;
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    internal static class SymbolPictures
    {
        internal static void SetMarkerPicture(this ESRI.ArcGIS.Display.IPictureMarkerSymbol sourceSymbol, string svg, SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.CIMColorSubstitution[]? colors = null)
        {
            SetPicture(svg, colors, sourceSymbol.CreateMarkerSymbolFromFile);
        }

        internal static void SetLinePicture(this ESRI.ArcGIS.Display.IPictureLineSymbol sourceSymbol, string svg, SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.CIMColorSubstitution[]? colors = null)
        {
            SetPicture(svg, colors, sourceSymbol.CreateLineSymbolFromFile);
        }

        internal static void SetFillPicture(this ESRI.ArcGIS.Display.IPictureFillSymbol sourceSymbol, string svg, SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.CIMColorSubstitution[]? colors = null)
        {
            SetPicture(svg, colors, sourceSymbol.CreateFillSymbolFromFile);
        }

        /// <summary>
        /// The delegate receives the parsed picture type and the temp file path, so the caller's
        /// symbol does the actual loading.
        /// </summary>
        private static void SetPicture(string svg, SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.CIMColorSubstitution[]? colors, Action<ESRI.ArcGIS.Display.esriIPictureType, string> createSymbolFromFile)
        {
            svg = svg.Replace("crossOrigin=\"anonymous\"", "");
            // For href="data:image/png;base64,AAA" the type group is "png" and the image group
            // "AAA", and both groups are greedy.
            var m = System.Text.RegularExpressions.Regex.Match(svg, @"xlink:href=""data:image\/(?'type'.+);base64,(?'image'.+)""", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return;
            }
            var type = m.Groups["type"].Value;
            string pictureTypeName;
            // With a colour map the type name comes from the lookup whatever the embedded subtype,
            // because the bitmap is re-encoded below.
            if (colors != null) pictureTypeName = StringLookup.Decrypt("", 62946);
            else if (type == "jpg") pictureTypeName = "jpeg";
            else if (type == "tiff") pictureTypeName = "tif";
            else pictureTypeName = type.ToUpper();
            // The name is appended to PICTURE_TYPE_, so "png" becomes PICTURE_TYPE_PNG; TryParse
            // here is case-sensitive, so the spelling must match the enum member exactly.
            if (Enum.TryParse<ESRI.ArcGIS.Display.esriIPictureType>($"PICTURE_TYPE_{pictureTypeName}", out var pictureType))
            {
                // Invalid base64 throws FormatException here.
                var data = Convert.FromBase64String(m.Groups["image"].Value);
                if (colors != null)
                {
                    using var ms = new MemoryStream(data);
                    using var bitmap = new System.Drawing.Bitmap(ms);
                    using var bitmapWithEmptyBorder = new System.Drawing.Bitmap(bitmap);
                    using var graphic = System.Drawing.Graphics.FromImage(bitmapWithEmptyBorder);
                    using var attr = new System.Drawing.Imaging.ImageAttributes();
                    var map = colors.Select(s => new System.Drawing.Imaging.ColorMap { OldColor = s.OldColor.ToDrawingColor(), NewColor = s.NewColor.ToDrawingColor() }).ToArray();
                    System.Drawing.Rectangle rectangle;
                    attr.SetRemapTable(map);
                    rectangle = new System.Drawing.Rectangle(0, 0, bitmapWithEmptyBorder.Width, bitmapWithEmptyBorder.Height);
                    // Draws the copy onto itself through the remap table, so pixels exactly
                    // matching an OldColor become its NewColor.
                    graphic.DrawImage(bitmapWithEmptyBorder, rectangle, 0, 0, rectangle.Width, rectangle.Height, System.Drawing.GraphicsUnit.Pixel, attr);
                    // For each mapping whose new colour has zero alpha, pixels still matching the
                    // old colour are also made transparent.
                    foreach (var item in map.Where(s => s.NewColor.A == 0))
                    {
                        bitmapWithEmptyBorder.MakeTransparent(item.OldColor);
                    }
                    var converter = new System.Drawing.ImageConverter();
                    data = (byte[])converter.ConvertTo(bitmapWithEmptyBorder, typeof(byte[]));
                }
                // The temp file's extension comes from the embedded subtype, not from the mapped
                // name.
                var fileName = FileUtilities.GetTempFileName(type);
                File.WriteAllBytes(fileName, data);
                createSymbolFromFile(pictureType, fileName);
            }
            else
            {
                Logger.Error($"读取图片信息出错, {type}");
            }
        }
    }
}
