/*
 * Static helpers for filling a metadata document from spatial data. WriteEnvelope writes a
 * bounding box's extent, rounded to six decimals in invariant culture, plus a flag element set to
 * true, and adds the Z range only for z-aware envelopes. TryParseEnum turns text into an enum
 * value, returning null on failure instead of throwing. GetLayerSourceName takes a name from a
 * map, a dataset or a TIN layer's dataset. GetRasterRepresentationType picks grid or vector.
 */
using System.Globalization;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using System;
using System.Linq.Expressions;
using Metadata.Standards.NAP;
using Metadata.Standards.NAP.General;

namespace IxdaVan
{
    internal sealed partial class DatasetSizeCalculator : CustomSynchronizer
    {
        private static void WriteEnvelope(IEnvelope envelope, MetadataDocument document)
        {
            if (envelope == null)
            {
                return;
            }
            IPoint lowerLeft = envelope.LowerLeft;
            IPoint upperRight = envelope.UpperRight;
            // Both corners are needed, so the flag element is set only when coordinates follow it.
            if (lowerLeft == null || upperRight == null)
            {
                return;
            }
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("rsfndnir", 62128), new NapBoolean(true).ToString());
            double west = lowerLeft.X;
            // For example, -123.4567891 becomes "-123.456789", always with a period separator
            // whatever the machine culture.
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("hwpvmlqu", 60052), Math.Round(west, 6).ToString(NumberFormatInfo.InvariantInfo));
            double east = upperRight.X;
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("qkwyr", 60251), Math.Round(east, 6).ToString(NumberFormatInfo.InvariantInfo));
            double south = lowerLeft.Y;
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("jfyozkup", 59516), Math.Round(south, 6).ToString(NumberFormatInfo.InvariantInfo));
            double north = upperRight.Y;
            document.SetElementValueOrEmpty(StringDecryptor.DecodeString("rzsktdif", 62699), Math.Round(north, 6).ToString(NumberFormatInfo.InvariantInfo));
            IZAware zAware = envelope as IZAware;
            // Z elements are written only for z-aware envelopes; otherwise existing Z values are
            // left untouched.
            if (zAware != null && zAware.ZAware)
            {
                document.SetElementValueOrEmpty(StringDecryptor.DecodeString("ctlcbqwi", 60492), Math.Round(envelope.ZMin, 6).ToString(NumberFormatInfo.InvariantInfo));
                document.SetElementValueOrEmpty(StringDecryptor.DecodeString("znull", 63153), Math.Round(envelope.ZMax, 6).ToString(NumberFormatInfo.InvariantInfo));
            }
        }

        private static T? TryParseEnum<T>(string value) where T : struct
        {
            if (!string.IsNullOrEmpty(value))
            {
                T result;
                try
                {
                    // The value is trimmed and matched case-insensitively, so " Grid " matches a
                    // member named grid; any parse exception yields null.
                    result = (T)((object)Enum.Parse(typeof(T), value.Trim(), true));
                }
                catch (Exception)
                {
                    return null;
                }
                return new T?(result);
            }
            return null;
        }

        private static string GetLayerSourceName(object source)
        {
            IMap map = source as IMap;
            IMap map2;
            if ((map2 = map) != null)
            {
                return map2.Name;
            }
            IDataset dataset = source as IDataset;
            IDataset dataset2;
            if ((dataset2 = dataset) != null)
            {
                return dataset2.Name;
            }
            ITinLayer tinLayer = source as ITinLayer;
            // A TIN layer is tried last, and only if its Dataset is an IDataset; any other source
            // gives an empty string.
            if (tinLayer != null && tinLayer.Dataset is IDataset)
            {
                return ((IDataset)tinLayer.Dataset).Name;
            }
            return string.Empty;
        }

        private static string GetRasterRepresentationType(object layer)
        {
            // Any object that is not an IRasterLayer, null included, is reported as vector.
            return (layer is IRasterLayer) ? MD_SpatialRepresentationTypeCode.Codes.grid.ToString() : MD_SpatialRepresentationTypeCode.Codes.vector.ToString();
        }
    }
}
