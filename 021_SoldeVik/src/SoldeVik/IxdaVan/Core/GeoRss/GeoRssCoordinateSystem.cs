/*
 * Reads and writes the coordinate system of a GeoRSS geometry as an EPSG code plus a dimension,
 * and converts it to and from a spatial reference object. Deserialize only inspects GML elements.
 * It searches the element and its descendants for a code attribute and matches that attribute's
 * value against a fixed list of regular expressions. Other formats, and GML where no attribute is
 * found, fall back to the parent system or Default. Serialize writes the same two attributes back
 * for GML. Default and Unknown are shared instances with public setters, so changing one changes
 * it for every user.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core.GeoRss
{
    public sealed class GeoRssCoordinateSystem
    {
        public static readonly GeoRssCoordinateSystem Default = new GeoRssCoordinateSystem();
        /// <summary>
        /// Unknown holds the same code and dimension as Default, but its flag makes
        /// ToSpatialReference build an unknown reference.
        /// </summary>
        public static readonly GeoRssCoordinateSystem Unknown = new GeoRssCoordinateSystem(true);

        private const string CodeGroupName = "code";
        /// <summary>
        /// Shared fragment inserted into each entry of Patterns; FindCoordinateSystem reads the
        /// code group back using the same looked-up name.
        /// </summary>
        private static readonly string CodePattern = string.Format(global::IxdaVan.StringLookup.GetMessage("", 61554), global::IxdaVan.StringLookup.GetMessage("", 60169));

        /// <summary>
        /// Tried in order, and the first pattern that matches decides the code.
        /// </summary>
        private static readonly Regex[] Patterns =
        {
            new Regex(string.Format(global::IxdaVan.StringLookup.GetMessage("", 62082), CodePattern)),
            new Regex(string.Format(global::IxdaVan.StringLookup.GetMessage("", 59945), CodePattern)),
            new Regex(string.Format(global::IxdaVan.StringLookup.GetMessage("", 57469), CodePattern)),
            new Regex(string.Format(global::IxdaVan.StringLookup.GetMessage("", 61150), CodePattern)),
            new Regex(string.Format(global::IxdaVan.StringLookup.GetMessage("", 63730), CodePattern))
        };

        private bool isUnknown;
        private int epsgCode;
        private int dimension;

        public GeoRssCoordinateSystem()
        {
            EpsgCode = 4326;
            Dimension = 2;
        }

        /// <summary>
        /// Chains to the public constructor, so Unknown also starts with code 4326 and two
        /// dimensions.
        /// </summary>
        private GeoRssCoordinateSystem(bool unknown)
            : this()
        {
            isUnknown = unknown;
        }

        public int EpsgCode
        {
            get
            {
                return epsgCode;
            }
            set
            {
                epsgCode = value;
            }
        }

        public int Dimension
        {
            get
            {
                return dimension;
            }
            set
            {
                dimension = value;
            }
        }

        public IXtSpatialReference ToSpatialReference()
        {
            return isUnknown ? XtAoFactory.Instance.ConstructXtUnknownSpatialReference() : XtSpatialReference.Create(EpsgCode);
        }

        /// <summary>
        /// For example, factory code 3857 with useZ true gives code 3857 and dimension 3.
        /// </summary>
        public static GeoRssCoordinateSystem FromSpatialReference(IXtSpatialReference spatialReference, bool useZ)
        {
            return spatialReference.SpatialReferenceType == XtSpatialReferenceType.Unknown ? Unknown : new GeoRssCoordinateSystem
            {
                EpsgCode = spatialReference.FactoryCode,
                Dimension = useZ ? 3 : 2
            };
        }

        public static GeoRssCoordinateSystem Deserialize(XElement element, GeoRssFeedFormat format, GeoRssCoordinateSystem parentCoordinateSystem)
        {
            switch (format)
            {
                case GeoRssFeedFormat.GML:
                    // An attribute that matches no pattern yields Unknown rather than null, so it
                    // stops the fallback to the parent.
                    return FindCoordinateSystem(element) ?? parentCoordinateSystem ?? Default;

                default:
                    return Default;
            }
        }

        public void Serialize(XElement element, GeoRssFeedFormat format)
        {
            // Code 4326 writes nothing, not even a dimension of 3, so a reader falls back to the
            // parent or Default; Unknown also carries 4326.
            if (EpsgCode == 4326)
                return;

            switch (format)
            {
                case GeoRssFeedFormat.GML:
                    element.SetAttributeValue(XName.Get(global::IxdaVan.StringLookup.GetMessage("", 58734)), string.Format(global::IxdaVan.StringLookup.GetMessage("", 60258), EpsgCode));
                    element.SetAttributeValue(XName.Get(global::IxdaVan.StringLookup.GetMessage("", 59933)), Dimension);
                    break;
            }
        }

        /// <summary>
        /// Depth-first search that returns the first element carrying the code attribute, or null
        /// when none is found.
        /// </summary>
        private static GeoRssCoordinateSystem FindCoordinateSystem(XElement element)
        {
            XAttribute attribute = element.Attribute(XName.Get(global::IxdaVan.StringLookup.GetMessage("", 58734)));
            if (attribute == null)
            {
                var children = element.Elements();
                if (children != null && children.Any())
                    return children.Select(child => FindCoordinateSystem(child)).FirstOrDefault(c => c != null);
                return null;
            }
            XAttribute dimensionAttribute = element.Attribute(XName.Get(global::IxdaVan.StringLookup.GetMessage("", 59933)));
            Match match = Patterns.Select(m => m.Match(attribute.Value)).FirstOrDefault(m => m != null && m.Success);
            if (match == null)
                return Unknown;
            return new GeoRssCoordinateSystem
            {
                EpsgCode = int.Parse(match.Groups[global::IxdaVan.StringLookup.GetMessage("", 60169)].Value),
                Dimension = dimensionAttribute != null ? int.Parse(dimensionAttribute.Value) : 2
            };
        }

        public override bool Equals(object obj)
        {
            GeoRssCoordinateSystem other = obj as GeoRssCoordinateSystem;
            // Only code and dimension are compared, matching GetHashCode.
            return other != null && other.EpsgCode == EpsgCode && other.Dimension == Dimension;
        }

        public override int GetHashCode()
        {
            return EpsgCode.GetHashCode() ^ Dimension.GetHashCode();
        }
    }
}
