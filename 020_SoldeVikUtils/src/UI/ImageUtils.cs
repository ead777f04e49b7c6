/*
 * Produces small System.Drawing bitmaps for ArcGIS layers and tables, and turns native GDI bitmap
 * handles into managed or WPF images. The GetSmallImage overloads pick a stock picture from
 * Resource by layer kind, shape type or table, and fall back to the layer's own native small
 * image. The attribute-table overload only dispatches to the other two. Native handles go through
 * Image.FromHbitmap, and MakeBitmapTransparent is the shared step that keys out the top-left pixel
 * colour on bitmaps that have no alpha channel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.Utils.UI {
    public static class ImageUtils {
        /// <summary>
        /// Feature layers are tried first by shape type. A shape type outside the switch, or a
        /// layer that fails the validity check, drops through to the raster, TIN and graphics
        /// tests, then to the layer's own handle, with the default image as the last resort.
        /// </summary>
        public static Bitmap GetSmallImage(this ILayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(StringLookup.blr("", 57371));
            }
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer != null && SoldeVik.Utils.AL.LayerChecker.IsFeatureLayerValid(featureLayer, true))
            {
                switch (featureLayer.FeatureClass.ShapeType)
                {
                    case esriGeometryType.esriGeometryNull:
                        return Resource.NullGeometryImage;
                    case esriGeometryType.esriGeometryPoint:
                        return Resource.PointImage;
                    case esriGeometryType.esriGeometryMultipoint:
                        return Resource.MultipointImage;
                    case esriGeometryType.esriGeometryPolyline:
                        return Resource.PolylineImage;
                    case esriGeometryType.esriGeometryPolygon:
                        return Resource.PolygonImage;
                    case esriGeometryType.esriGeometryLine:
                        return Resource.MultipatchImage;
                }
            }
            if (layer is IRasterLayer)
            {
                return Resource.RasterImage;
            }
            if (layer is ITinLayer)
            {
                return Resource.TinImage;
            }
            if (layer is IGraphicsLayer)
            {
                return Resource.GraphicsImage;
            }
            ILayerInfo layerInfo = layer as ILayerInfo;
            if (layerInfo == null || layerInfo.SmallImage == 0)
            {
                return Resource.DefaultLayerImage;
            }
            // FromHbitmap makes a new GDI+ bitmap from the handle, so the caller gets its own
            // copy. The colour of pixel (0,0) is then made transparent whatever the pixel format.
            Bitmap result = Image.FromHbitmap(new IntPtr(layerInfo.SmallImage));
            result.MakeTransparent(result.GetPixel(0, 0));
            return result;
        }

        public static Bitmap GetSmallImage(this IStandaloneTable standaloneTable)
        {
            if (standaloneTable == null)
            {
                throw new ArgumentNullException("standaloneTable");
            }
            return Resource.TableImage;
        }

        /// <summary>
        /// Layer is tested before standalone table, so an object implementing both gets the layer
        /// image. Null matches neither pattern and so raises ArgumentException, not
        /// ArgumentNullException.
        /// </summary>
        public static Bitmap GetSmallImage(this IAttributeTable attributeTable)
        {
            if (attributeTable is ILayer layer)
            {
                return ImageUtils.GetSmallImage(layer);
            }
            if (attributeTable is IStandaloneTable standaloneTable)
            {
                return ImageUtils.GetSmallImage(standaloneTable);
            }
            throw new ArgumentException("Must be a layer or a standalone table", "attributeTable");
        }

        /// <summary>
        /// Builds a WPF image by round-tripping through an icon: the HBITMAP is copied, keyed
        /// transparent, turned into an HICON, saved in icon format into a memory stream and
        /// decoded, and the first frame is returned. A zero handle yields null.
        /// </summary>
        public static BitmapSource ExtractWindowIcon(IntPtr hbitmap)
        {
            if (hbitmap == IntPtr.Zero)
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            try
            {
                Bitmap bitmap = Image.FromHbitmap(hbitmap);
                try
                {
                    MakeBitmapTransparent(bitmap);
                    IntPtr hicon = bitmap.GetHicon();
                    if (hicon != IntPtr.Zero)
                    {
                        System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(hicon);
                        try
                        {
                            icon.Save(stream);
                        }
                        finally
                        {
                            if (icon != null)
                            {
                                icon.Dispose();
                            }
                        }
                        NativeMethods.DeleteObject(hicon);
                    }
                }
                finally
                {
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                    }
                }
                // Icon.Save leaves the position at the end, so the stream is rewound before
                // decoding.
                stream.Seek(0L, SeekOrigin.Begin);
                return new IconBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default).Frames[0];
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Bitmaps with an alpha channel keep their own transparency, and the others have their
        /// top-left pixel colour keyed out. The same instance is changed in place and returned, so
        /// calls can be chained.
        /// </summary>
        public static Bitmap MakeBitmapTransparent(this Bitmap bitmap) {
            if (!Image.IsAlphaPixelFormat(bitmap.PixelFormat)) {
                bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            }
            return bitmap;
        }

        /// <summary>
        /// Reads the handle's BITMAP header to choose how to copy. When pixel bits are reachable,
        /// they are wrapped as 32-bit ARGB rows of bmWidth*4 bytes and drawn into a new bitmap,
        /// which keeps per-pixel alpha. Otherwise FromHbitmap is used and the top-left colour is
        /// keyed out.
        /// </summary>
        public static Bitmap CopyHBitmapToBitmap(IntPtr nativeHBitmap)
        {
            if (nativeHBitmap == IntPtr.Zero)
            {
                throw new ArgumentNullException("nativeHBitmap");
            }
            NativeMethods.BITMAP structure = default(NativeMethods.BITMAP);
            NativeMethods.GetObjectBitmap(nativeHBitmap, Marshal.SizeOf((object)structure), ref structure);
            Bitmap bitmap = new Bitmap(structure.bmWidth, structure.bmHeight, PixelFormat.Format32bppArgb);
            if (structure.bmBits != IntPtr.Zero)
            {
                // source only views the native memory, so its pixels are drawn into the owned
                // bitmap before source is disposed.
                Bitmap source = new Bitmap(structure.bmWidth, structure.bmHeight, structure.bmWidth * 4, PixelFormat.Format32bppArgb, structure.bmBits);
                try
                {
                    Graphics graphics = Graphics.FromImage(bitmap);
                    try
                    {
                        graphics.DrawImage(source, 0, 0, bitmap.Width, bitmap.Height);
                        // Both finally blocks still run after this return; they dispose the
                        // Graphics and source, but not bitmap.
                        return bitmap;
                    }
                    finally
                    {
                        if (graphics != null)
                        {
                            graphics.Dispose();
                        }
                    }
                }
                finally
                {
                    if (source != null)
                    {
                        source.Dispose();
                    }
                }
            }
            Bitmap bitmap2 = Image.FromHbitmap(nativeHBitmap);
            MakeBitmapTransparent(bitmap2);
            return bitmap2;
        }
    }
}
