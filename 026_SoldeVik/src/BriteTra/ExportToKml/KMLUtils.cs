/*
 * Small helpers for KML export. One maps an output format to its file extension. The others sort
 * geodatabase field types into numeric types and types that can be written as text.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace BriteTra.ExportToKml
{
    public class KmlUtils
    {
        public const string KmlExtension = ".kml";
        public const string KmzExtension = ".kmz";



        /// <summary>
        /// Kml gives ".kml" and Kmz gives ".kmz". Any other enum value throws
        /// NotImplementedException instead of falling back to a default.
        /// </summary>
        internal static string GetKmlFileExtensionsForFormat(KmlOutputFileFormat format)
        {
            switch (format)
            {
                case KmlOutputFileFormat.Kml:
                    return KmlExtension;
                case KmlOutputFileFormat.Kmz:
                    return KmzExtension;
                default:
                    throw new NotImplementedException($"KML output file format {format} is not supported.");
            }
        }
    }

    public class KmlFieldUtils
    {
        /// <summary>
        /// Only the two integer types and the two floating-point types count as numeric. OID and
        /// Date return false, and so does any type not listed, through the default case.
        /// </summary>
        public static bool IsNumeric(esriFieldType fieldType)
        {
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return true;
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                case esriFieldType.esriFieldTypeXML:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the numeric types, string, date, OID, GUID and GlobalID. False for geometry,
        /// blob, raster and XML, and for any unlisted type.
        /// </summary>
        public static bool IsConvertibleToString(esriFieldType fieldType)
        {
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeOID:
                    return true;
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                    return false;
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                    return true;
                case esriFieldType.esriFieldTypeXML:
                    return false;
                default:
                    return false;
            }
        }
    }
}
