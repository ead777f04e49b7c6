/*
 * Models a geographic bounding box stored as two corner points and converts it between XML and
 * other geometry forms. Parse picks a reader by feed format: the simple reader takes both corners
 * from one text value, while the GML reader first reads a coordinate system and then one point
 * from each of two child elements. SerializeSimple and SerializeGml write the same corners back in
 * the matching layout. CalculateExtent and QueryXtGeometry read only the corner properties, so
 * both corners must be set before either is called.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan
{
    /// <summary>
    /// Represents a georss:box - which defines a simple bounding box for geographical
    /// data by setting 2 bounds (lower left, upper right)
    /// </summary>
    internal sealed class GeoRssBox : GeoRssGeometry
    {
        GeoRssPoint lowerCorner;
        GeoRssPoint upperCorner;

        /// <summary>
        /// The base is tagged with the box geometry type and given the default coordinate system
        /// here, so a box from ParseSimple keeps that default while ParseGml replaces it in its
        /// initializer.
        /// </summary>
        public GeoRssBox() : base(GeoRssGeometryType.Box)
        {
            this.CoordinateSystem = GeoRssCoordinateSystem.Default;
        }

        public GeoRssPoint LowerCorner
        {
            get { return lowerCorner; }
            set { lowerCorner = value; }
        }

        public GeoRssPoint UpperCorner
        {
            get { return upperCorner; }
            set { upperCorner = value; }
        }

        protected override XElement SerializeSimple()
        {
            // Both corners go into one element as a single simple-format string, lower corner
            // first, which is the order ParseSimple relies on when it takes the first and last
            // point.
            return new XElement(
                XmlNames.XmlElementNames.GeoRssElementNames.ElementName4,
                GeoRssExtensions.ToGeoRssString(new[] { LowerCorner, UpperCorner }, GeoRssFeedFormat.SIMPLE));
        }

        protected override XElement SerializeGml()
        {
            return new XElement(
                XmlNames.XmlElementNames.GmlElementNames.GmlName3,
                new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName9, LowerCorner.ToFormattedString(GeoRssFeedFormat.GML)),
                new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName10, UpperCorner.ToFormattedString(GeoRssFeedFormat.GML)));
        }

        public override bool Equals(object obj)
        {
            GeoRssBox other = obj as GeoRssBox;

            // Equality needs the base parts and each corner to match pairwise, so a box with its
            // two corners swapped is not equal to the original.
            if (other != null && base.Equals(obj) && LowerCorner.Equals(other.LowerCorner) && UpperCorner.Equals(other.UpperCorner))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // XORing the base and corner hashes gives equal boxes equal hashes; a box with swapped
            // corners also hashes the same, which is allowed.
            return base.GetHashCode() ^ LowerCorner.GetHashCode() ^ UpperCorner.GetHashCode();
        }

        protected override SimpleExtent CalculateExtent()
        {
            // Corner values pass straight through in order: lower (1, 2) and upper (5, 8) give an
            // extent built from 1, 2, 5, 8.
            return new SimpleExtent(
                LowerCorner.X,
                LowerCorner.Y,
                UpperCorner.X,
                UpperCorner.Y);
        }

        public override void QueryXtGeometry(SoldeVik.IxdaVan.Core.IXtGeometry geometry)
        {
            if (geometry == null || !(geometry is SoldeVik.IxdaVan.Core.XtPolygon))
            {
                return;
            }

            // The box becomes a four-point ring: the lower corner, a point built from the upper Y
            // and lower X, the upper corner, then a point built from the lower Y and upper X; the
            // polygon then fills the target.
            var extent = new GeoRssPolygon
            {
                ExteriorRing = new GeoRssRing { Points = new[] 
                    { 
                        LowerCorner, 
                        new GeoRssPoint { Coordinates = new[] { UpperCorner.Y, LowerCorner.X } }, 
                        UpperCorner, 
                        new GeoRssPoint { Coordinates = new[] { LowerCorner.Y, UpperCorner.X } } 
                    } 
                }
            };

            extent.QueryXtGeometry(geometry);
        }

        public static GeoRssBox Parse(XElement root, GeoRssFeedFormat format, GeoRssCoordinateSystem baseCoordinateSystem)
        {
            switch (format)
            {
                case GeoRssFeedFormat.SIMPLE:
                    return ParseSimple(root, baseCoordinateSystem);
                case GeoRssFeedFormat.GML:
                    return ParseGml(root, baseCoordinateSystem);
                default:
                    throw new NotSupportedException(StringLookup.GetMessage("", 60549));
            }
        }

        private static GeoRssBox ParseSimple(XElement root, GeoRssCoordinateSystem baseCoordinateSystem)
        {
            var components = GeoRssPoint.ParseMany(root.Value, 2, GeoRssFeedFormat.SIMPLE, 2, 2);

            return new GeoRssBox { LowerCorner = components.First(), UpperCorner = components.Last() };
        }

        private static GeoRssBox ParseGml(XElement root, GeoRssCoordinateSystem baseCoordinateSystem)
        {
            // The coordinate system is read before the corners because its Dimension decides how
            // many numbers each corner's text is split into.
            var coordinateSystem = GeoRssCoordinateSystem.Deserialize(root, GeoRssFeedFormat.GML, baseCoordinateSystem);
            var lowerCornerEl = root.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName9);
            // A missing corner element throws a plain Exception rather than producing a box with a
            // null corner.
            if (lowerCornerEl == null)
                throw new Exception(StringLookup.GetMessage("", 62550));
            var upperCornerEl = root.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName10);

            if (upperCornerEl == null)
            {
                throw new Exception(StringLookup.GetMessage("", 61877));
            }

            return new GeoRssBox
            {
                CoordinateSystem = coordinateSystem,
                LowerCorner = GeoRssPoint.ParseMany(lowerCornerEl.Value, coordinateSystem.Dimension, GeoRssFeedFormat.GML, 1, 1).First(),
                UpperCorner = GeoRssPoint.ParseMany(upperCornerEl.Value, coordinateSystem.Dimension, GeoRssFeedFormat.GML, 1, 1).First()
            };
        }
    }
}
