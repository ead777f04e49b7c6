/*
 * Defines three ways of setting KML extrusion: not at all, from a field, or from a fixed value.
 * Each member gets a display-name key and a description key in EnumRes, read through the
 * localizable attributes.
 */
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
    /// <summary>
    /// DONT_EXTRUDE is 0, so an uninitialized or default field means no extrusion. The explicit
    /// values 0 to 2 keep stored numbers tied to the same members if the list is reordered.
    /// </summary>
    [System.Serializable]
    public enum KmlExtrudeByType
        {
            /// <summary>
            /// KmlExtrudeByType_DONT_EXTRUDE
            /// </summary>
            [DisplayNameLocalizable(typeof(EnumRes), "KmlExtrudeByType_DONT_EXTRUDE")]
            [DescriptionLocalizable(typeof(EnumRes), "KmlExtrudeByType_DONT_EXTRUDE_Description")]
            DONT_EXTRUDE=0,
            /// <summary>
            /// KmlExtrudeByType_FIELD
            /// </summary>
            [DisplayNameLocalizable(typeof(EnumRes), "KmlExtrudeByType_FIELD")]
            [DescriptionLocalizable(typeof(EnumRes), "KmlExtrudeByType_FIELD_Description")]
            FIELD=1,
            /// <summary>
            /// KmlExtrudeByType_VALUE
            /// </summary>
            [DisplayNameLocalizable(typeof(EnumRes), "KmlExtrudeByType_VALUE")]
            [DescriptionLocalizable(typeof(EnumRes), "KmlExtrudeByType_VALUE_Description")]
            VALUE=2
        }
}
