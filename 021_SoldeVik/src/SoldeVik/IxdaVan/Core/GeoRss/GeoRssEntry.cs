/*
 * Reads and writes the geographic parts of a syndication item. When the syndication framework
 * meets an element it does not recognise, the entry checks the element's namespace and name
 * against lookup tables, builds geometries through a table of factory methods, and attaches
 * follow-up properties such as elevation or floor to the most recent geometry. Container elements
 * are walked child by child through the same path. When the item is written, each geometry emits
 * its own XML in the format held in the shared static SaveFormat. The coordinate system, spatial
 * reference and extent are all derived from the collected geometries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IxdaVan;

using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core.GeoRss
{
    /// <summary>
    /// Represents a single published event in a GeoRSS feed.
    /// </summary>
    public sealed class GeoRssEntry : System.ServiceModel.Syndication.SyndicationItem
    {
        /// <summary>
        /// Each tag recognised by knownTags maps to one of these kinds, which then picks a geometry
        /// factory or a property of the last geometry to fill.
        /// </summary>
        private enum GeoRssElementKind { Container, Point, Box, Line, Polygon, Circle, FeatureType, FeatureName, Relationship, Elevation, Floor, BufferRadius };

        private const string LatitudeElementName = "lat";
        private const string LongitudeElementName = "long";

        #region Static stuff
        /// <summary>
        /// Gets or sets the format for serializing <see cref="GeoRssEntry"/>s into an XML feed. 
        /// </summary>
        public static GeoRssFeedFormat SaveFormat = GeoRssFeedFormat.Unknown;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the original <see cref="GeoRssFeedFormat"/>. This item may be output in a different <see cref="GeoRssFeedFormat"/>
        /// </summary>
        public GeoRssFeedFormat Format
        {
            get { return originalFormat; }
        }

        /// <summary>
        /// Gets all <see cref="GeoRssGeometry"/>s associated with this element.
        /// </summary>
        public IEnumerable<GeoRssGeometry> Geometries
        {
            get { return geometries; }
			// ToList copies the incoming sequence into a new list, so geometries parsed later are
			// added to that copy and not to the caller's collection.
			set { geometries = value.ToList(); }
        }
        #endregion

        #region Public methods

        protected override void WriteElementExtensions(XmlWriter writer, string version)
        {
            // The base item's own extensions are written first, and the geometry elements follow
            // them.
            base.WriteElementExtensions(writer, version);

            foreach (var geom in Geometries)
            {
                // A geometry may produce several elements, and they are written in the order it
                // returns them.
                var elements = geom.ToXml(SaveFormat);
                for (var i = 0; i < elements.Length; i++)
                {
                    elements[i].WriteTo(writer);
                }
            }
        }

        protected override bool TryParseElement(XmlReader reader, string version)
        {
            // The whole current element, children included, is read into an XElement so the
            // recursive parser below can work on a tree.
            var element = XElement.Parse(reader.ReadOuterXml());
            return TryParseElement(element);
        }

        private bool TryParseElement(XElement element)
        {
            var ns = element.Name.NamespaceName;

            // An element is claimed only if both its namespace and its full name are known;
            // otherwise false is returned so the framework can handle it.
            if (!knownNamespaces.ContainsKey(ns))
                return false;

            if (!knownTags.ContainsKey(element.Name))
                return false;

            var format = knownNamespaces[ns];
            var name = knownTags[element.Name];
            // The format is overwritten by each recognised element, so Format reports the
            // namespace of the last one parsed.
            originalFormat = format;

            // These special elements are tested only after both lookups pass, so their full names
            // must also be present in knownTags.
            if (ParseDLPointElement(element))
                return true;

            if (geometryFactories.ContainsKey(name))
            {
                GeoRssGeometry geometry;
                // No coordinate system is passed, so each factory chooses its own. If a factory
                // returns null the element still counts as handled, but no geometry is added.
                geometry = geometryFactories[name](element, format, null);

                if (geometry != null)
                {
                    geometry.RssItem = this;
                    geometries.Add(geometry);
                }
                return true;
            }

            // Property elements apply to the geometry added just before them, so their order in
            // the feed matters: an elevation must follow the point it describes.
            var lastGeometry = geometries.LastOrDefault();

            switch (name)
            {
                case GeoRssElementKind.Container:
                    foreach (var child in element.Elements())
                    {
                        // Results from child elements are ignored, so a container counts as
                        // handled even if none of its children are recognised.
                        TryParseElement(child);
                    }
                    break;
                case GeoRssElementKind.Elevation:
                    // The invariant culture means a value such as "12.5" is read with a dot as the
                    // decimal separator, whatever the machine's locale.
                    lastGeometry.Elev = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case GeoRssElementKind.Floor:
                    lastGeometry.Floor = int.Parse(element.Value);
                    break;
                case GeoRssElementKind.BufferRadius:
                    lastGeometry.BufferRadius = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case GeoRssElementKind.FeatureType:
                    lastGeometry.FeatureType = element.Value;
                    break;
                case GeoRssElementKind.FeatureName:
                    lastGeometry.FeatureName = element.Value;
                    break;
                case GeoRssElementKind.Relationship:
                    lastGeometry.Relationship = element.Value;
                    break;
                default:
                    return false;
            }
            return true;
        }

        private bool ParseDLPointElement(XElement element)
        {
            var elName = element.Name.LocalName;
            var lastGeometry = geometries.LastOrDefault();

            // The first of the two names starts a new point with 0.0 at index 0 and the parsed
            // value at index 1. The second name fills index 0 of the last geometry, so it must
            // come after the first.
            if (elName == StringLookup.GetMessage("", 61739))
            {
                geometries.Add(new GeoRssPoint { Coordinates = new[] { 0.0, GeoRssPoint.ParseDouble(element.Value) }, RssItem = this });
                return true;
            }

            if (elName == StringLookup.GetMessage("", 58741))
            {
                (lastGeometry as GeoRssPoint).Coordinates[0] = GeoRssPoint.ParseDouble(element.Value);
                return true;
            }

            return false;
        }

        public IXtSpatialReference SpatialReference 
        {
            get 
            {
                // The value is computed on first access and kept for later calls.
                if (spatialReference == null)
                {
                    // Only the first geometry decides the coordinate system; with no geometries
                    // the default is used.
                    var coordSystem = Geometries.Any()
                        ? Geometries.First().CoordinateSystem
                        : GeoRssCoordinateSystem.Default;

                    spatialReference = coordSystem.ToSpatialReference();
                }

                return spatialReference;
            }
        }

        /// <summary>
        /// Gets the <see cref="GeoRssCoordinateSystem"/> associated with this entry.
        /// </summary>
        public GeoRssCoordinateSystem CoordinateSystem
        {
            // Same rule as SpatialReference, but worked out again on each call rather than cached.
            get
            {
                return Geometries.Any()
                    ? Geometries.First().CoordinateSystem
                    : GeoRssCoordinateSystem.Default; 
            }
        }

        /// <summary>
        /// Gets the extent of the GeoRSS item.
        /// </summary>
        public GeoRssGeometry.SimpleExtent Extent
        {
            get
            {
                // The combined extent of all geometries is computed once and then reused by later
                // calls.
                return extent ??
                    (extent = GeoRssGeometry.SimpleExtent.GetTotalExtent(
                        Geometries.Select(g => g.Extent)));
            }
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Built once when the type is initialised, from the default coordinate system.
        /// </summary>
        public static readonly IXtSpatialReference DefaultSpatialReference = GeoRssCoordinateSystem.Default.ToSpatialReference();

        /// <summary>
        /// Shared by all entries. Several GeoRSS and GML names can map to the same kind; for
        /// example, three position names and one GML name all produce a Point.
        /// </summary>
        private static readonly Dictionary<XName, GeoRssElementKind> knownTags = new Dictionary<XName, GeoRssElementKind>
	    {
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName1, GeoRssElementKind.Container },
	        { XmlNames.XmlElementNames.PositionElementNames.PositionName1, GeoRssElementKind.Point },
	        { XmlNames.XmlElementNames.PositionElementNames.PositionName2, GeoRssElementKind.Point },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName2, GeoRssElementKind.Point },
	        { XmlNames.XmlElementNames.GmlElementNames.GmlName1, GeoRssElementKind.Point },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName3, GeoRssElementKind.Box },
	        { XmlNames.XmlElementNames.GmlElementNames.GmlName2, GeoRssElementKind.Box },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName5, GeoRssElementKind.Line },
	        { XmlNames.XmlElementNames.GmlElementNames.GmlName5, GeoRssElementKind.Line },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName4, GeoRssElementKind.Polygon },
	        { XmlNames.XmlElementNames.GmlElementNames.GmlName3, GeoRssElementKind.Polygon },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName6, GeoRssElementKind.Circle },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName7, GeoRssElementKind.FeatureName },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName8, GeoRssElementKind.FeatureType },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName9, GeoRssElementKind.Relationship },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName10, GeoRssElementKind.Elevation },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName11, GeoRssElementKind.Floor },
	        { XmlNames.XmlElementNames.GeoRssElementNames.ElementName12, GeoRssElementKind.BufferRadius }
	    };

        /// <summary>
        /// An instance field, so each entry builds its own copy. It maps each of the three
        /// recognised namespaces to the feed format recorded in originalFormat.
        /// </summary>
        private readonly Dictionary<string, GeoRssFeedFormat> knownNamespaces = new Dictionary<string, GeoRssFeedFormat>
	    {
	        { StringLookup.GetMessage("", 63142), GeoRssFeedFormat.SIMPLE },
	        { StringLookup.GetMessage("", 62555), GeoRssFeedFormat.GML },
	        { StringLookup.GetMessage("", 57714), GeoRssFeedFormat.GEO }
	    };

        /// <summary>
        /// Covers the five geometry kinds; every other kind either changes the last geometry or,
        /// for Container, recurses into the children.
        /// </summary>
        private readonly Dictionary<GeoRssElementKind, Func<XElement, GeoRssFeedFormat, GeoRssCoordinateSystem, GeoRssGeometry>> geometryFactories = new Dictionary<GeoRssElementKind, Func<XElement, GeoRssFeedFormat, GeoRssCoordinateSystem, GeoRssGeometry>>
	    {
	        { GeoRssElementKind.Point, GeoRssPoint.Deserialize },
	        { GeoRssElementKind.Box, GeoRssBox.Parse },
	        { GeoRssElementKind.Line, GeoRssLineGeometry.Deserialize },
	        { GeoRssElementKind.Polygon, GeoRssPolygon.Parse },
	        { GeoRssElementKind.Circle, GeoRssCircle.Parse }
	    };

        /// <summary>
        /// Filled during parsing in document order; the property elements depend on this order when
        /// they look up the last item.
        /// </summary>
        private IList<GeoRssGeometry> geometries = new List<GeoRssGeometry>();
        private GeoRssFeedFormat originalFormat = GeoRssFeedFormat.Unknown;

        private IXtSpatialReference spatialReference;
        private GeoRssGeometry.SimpleExtent extent;
        #endregion

        #region EntryInfo
        /// <summary>
        /// Holds one settable field-name string for each of title, author name, author email, link,
        /// id, summary and updated time; nothing in this class reads them.
        /// </summary>
        public sealed class EntryInfo
        {
            public string TitleFieldName
            {
                get;
                set;
            }

            public string AuthorNameFieldName
            {
                get;
                set;
            }

            public string AuthorEmailFieldName
            {
                get;
                set;
            }

            public string LinkFieldName
            {
                get;
                set;
            }

            public string IdFieldName
            {
                get;
                set;
            }

            public string SummaryFieldName
            {
                get;
                set;
            }

            public string UpdatedTimeFieldName
            {
                get;
                set;
            }
        }
        #endregion
    }
}
