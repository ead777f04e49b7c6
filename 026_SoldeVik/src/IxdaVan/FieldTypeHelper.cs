/*
 * Classifies geodatabase field types in two ways: whether they hold numbers, and whether they are
 * simple values rather than geometry, blob, raster or XML content. Both methods are plain switches
 * with a false default, so any type not listed counts as neither.
 */
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    /// <summary>
    /// Used to perform checks on <see cref="IField"/> data.
    /// </summary>
    internal class FieldTypeHelper
    {
        /// <summary>
        /// True only for small integer, integer, single and double; OID, date, string, GUID and
        /// every unlisted type give false.
        /// </summary>
        public static bool IsNumericField(esriFieldType type)
        {
            switch (type)
            {
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                    return false;
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return true;
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeOID:
                    return false;
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                    return false;
                case esriFieldType.esriFieldTypeXML:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every type for which IsNumericField returns true also returns true here, so numeric
        /// fields are a subset of simple fields.
        /// </summary>
        public static bool IsSimpleField(esriFieldType type)
        {
            #region Field types not supported

            switch (type)
            {
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                    return false;
                #endregion

                #region Field types supported
                // Supported: the four numeric types plus string, date and object ID.
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeOID:
                    return true;
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                    return true;
                #endregion

                // XML returns false like geometry, blob and raster, as does any enumeration value
                // not listed above.
                case esriFieldType.esriFieldTypeXML:
                    return false;
                default:
                    return false;
            }
        }
    }
}
