using System;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;

namespace IxdaVan
{
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Carto;
    using SoldeVik.Utils.AL;
    using System.Collections.Generic;

    internal static class GeoExtensions
    {
        /// <summary>
        /// Numeric value format string with maximum of three decimal places precision.
        /// </summary>
        public const string ThreeDecimalsFormat = "0.###";

        /// <summary>
        /// Numeric value format string with maximum of eight decimal places precision.
        /// </summary>
        public const string EightDecimalsFormat = "0.########";

        /// <summary>
        /// Text for an unknown value.
        /// </summary>
        public const string UnknownText = "Unknown";

        /// <summary>
        /// Converts an ESRI field type to an XTool attribute type.
        /// </summary>
        /// <param name="a_fieldType">ESRI field type.</param>
        /// <returns>XTool attribute type.</returns>
        public static XtAttributeType ToAttributeType(this esriFieldType a_fieldType)
        {
            switch (a_fieldType)
            {
                case esriFieldType.esriFieldTypeBlob:
                    return XtAttributeType.Blob;
                case esriFieldType.esriFieldTypeDate:
                    return XtAttributeType.Date;
                case esriFieldType.esriFieldTypeDouble:
                    return XtAttributeType.Double;
                case esriFieldType.esriFieldTypeGUID:
                    return XtAttributeType.GUID;
                case esriFieldType.esriFieldTypeGeometry:
                    return XtAttributeType.Geometry;
                case esriFieldType.esriFieldTypeGlobalID:
                    return XtAttributeType.GlobalID;
                case esriFieldType.esriFieldTypeInteger:
                    return XtAttributeType.Integer;
                case esriFieldType.esriFieldTypeOID:
                    return XtAttributeType.OID;
                case esriFieldType.esriFieldTypeRaster:
                    return XtAttributeType.Raster;
                case esriFieldType.esriFieldTypeSingle:
                    return XtAttributeType.Single;
                case esriFieldType.esriFieldTypeSmallInteger:
                    return XtAttributeType.SmallInteger;
                case esriFieldType.esriFieldTypeString:
                    return XtAttributeType.String;
                case esriFieldType.esriFieldTypeXML:
                    return XtAttributeType.XML;
                default:
                    return XtAttributeType.Unknown;
            }
        }

        /// <summary>
        /// Converts an XTool's hyperlink type to an ESRI hyperlink type.
        /// </summary>
        /// <param name="a_hyperlinkType">XTool's hyperlink type.</param>
        /// <returns>ESRI's hyperlink type.</returns>
        public static esriHyperlinkType ToEsriHyperlinkType(this HyperlinkType a_hyperlinkType)
        {
            switch (a_hyperlinkType)
            {
                case HyperlinkType.URL:
                    return esriHyperlinkType.esriHyperlinkTypeURL;
                case HyperlinkType.Document:
                    return esriHyperlinkType.esriHyperlinkTypeDocument;
                case HyperlinkType.Script:
                    return esriHyperlinkType.esriHyperlinkTypeScript;
                case HyperlinkType.Macro:
                    return esriHyperlinkType.esriHyperlinkTypeMacro;
                default:
                    throw new NotSupportedException(StringLookup.Decrypt("", 63554));
            }
        }

        /// <summary>
        /// Converts an ESRI hyperlink type to an XTool's hyperlink type.
        /// </summary>
        /// <param name="a_hyperlinkType">ESRI's hyperlink type.</param>
        /// <returns>XTool's hyperlink type.</returns>
        public static HyperlinkType ToHyperlinkType(this esriHyperlinkType a_hyperlinkType)
        {
            switch (a_hyperlinkType)
            {
                case esriHyperlinkType.esriHyperlinkTypeDocument:
                    return HyperlinkType.Document;
                case esriHyperlinkType.esriHyperlinkTypeURL:
                    return HyperlinkType.URL;
                case esriHyperlinkType.esriHyperlinkTypeMacro:
                    return HyperlinkType.Macro;
                case esriHyperlinkType.esriHyperlinkTypeScript:
                    return HyperlinkType.Script;
                default:
                    throw new NotSupportedException(StringLookup.Decrypt("", 62413));
            }
        }

        /// <summary>
        /// Gets the index of a hyperlink in a hyperlink container.
        /// </summary>
        /// <param name="a_hyperlinkContainer">
        /// A hyperlink container.
        /// </param>
        /// <param name="a_hyperlink">
        /// A hyperlink.
        /// </param>
        /// <returns>
        /// The index of <paramref name="a_hyperlink" /> in <paramref name="a_hyperlinkContainer" />, -1 if  
        /// <paramref name="a_hyperlink" /> is not found or is not part of <paramref name="a_hyperlinkContainer" />.
        /// </returns>
        public static int IndexOfHyperlink(this IHyperlinkContainer a_hyperlinkContainer, IHyperlink a_hyperlink)
        {
            if (a_hyperlinkContainer is null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 59554));

            int t = a_hyperlinkContainer.HyperlinkCount;

            if (t == 0)
                return -1;

            for (int i = 0; i < a_hyperlinkContainer.HyperlinkCount; i++)
            {
                if (a_hyperlinkContainer.get_Hyperlink(i) == a_hyperlink)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Gets all hyperlinks associated with a given feature.
        /// </summary>
        /// <param name="a_hyperlinkContainer">
        /// A hyperlink container.
        /// </param>
        /// <param name="a_featureId">
        /// Feature identifier.
        /// </param>
        /// <returns>
        /// All hyperlinks in <paramref name="a_hyperlinkContainer" /> that are associated with the feature specified 
        /// in <paramref name="a_featureId" />.
        /// </returns>
        public static IEnumerable<IHyperlink> EnumerateHyperlinks(this IHyperlinkContainer a_hyperlinkContainer, int a_featureId)
        {
            if (a_hyperlinkContainer is null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 59554));

            int t = a_hyperlinkContainer.HyperlinkCount;

            for (int i = 0; i < t; i++)
            {
                IHyperlink l = a_hyperlinkContainer.get_Hyperlink(i);

                if (l.FeatureId != a_featureId)
                    continue;

                yield return l;
            }
        }

        /// <summary>
        /// Converts an <see cref="IGeometry" /> geometry type to a string.
        /// </summary>
        /// <param name="a_geometry">
        /// A geometry.
        /// </param>
        /// <returns>
        /// A string representation of the geometry types of <paramref name="a_geometry" />. 
        /// </returns>
        public static string DescribeGeometry(this IGeometry a_geometry)
        {
            esriGeometryType t = a_geometry.GeometryType;

            string s = TypeUtils.Tostring(t);
            string d = StringLookup.Decrypt("", 59818);

            return (s + d + (GeometryUtils.HasZ(a_geometry) && t != esriGeometryType.esriGeometryMultiPatch ? StringLookup.Decrypt("", 63113) : string.Empty) +
                (GeometryUtils.HasM(a_geometry) ? StringLookup.Decrypt("", 59514) : string.Empty)).TrimEnd();
        }
    }
}
