/*
 * Models a circle as a center point and a radius, with a bounding extent and value equality, and
 * reads it from simple-format XML only. Parse sends the simple format to ParseSimple and throws
 * NotSupportedException for any other. ParseSimple splits the element text at its last space into
 * a center and a radius.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan
{
    internal sealed class GeoRssCircle : GeoRssGeometry
    {
        GeoRssPoint center;
        double radius;

        public GeoRssCircle() : base(GeoRssGeometryType.Circle) { }

        public GeoRssPoint Center
        {
            get { return center; }
            set { center = value; }
        }

        public double Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        protected override XElement SerializeSimple()
        {
            return null;
        }

        protected override XElement SerializeGml()
        {
            return null;
        }

        public override bool Equals(object obj)
        {
            GeoRssCircle other = obj as GeoRssCircle;

            if (other != null && other.Center.Equals(Center) && other.Radius.Equals(Radius))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Center.GetHashCode() ^ Radius.GetHashCode();
        }

        protected override SimpleExtent CalculateExtent()
        {
            // The extent is the square around the circle: center (10, 20) with radius 3 gives 7,
            // 17, 13, 23.
            return new SimpleExtent(
                Center.X - Radius,
                Center.Y - Radius,
                Center.X + Radius,
                Center.Y + Radius);
        }

        public override void QueryXtGeometry(SoldeVik.IxdaVan.Core.IXtGeometry geometry)
        {
        }

        public static GeoRssCircle Parse(XElement root, GeoRssFeedFormat format, GeoRssCoordinateSystem baseCoordinateSystem)
        {
            switch (format)
            {
                case GeoRssFeedFormat.SIMPLE:
                    return ParseSimple(root);
                default:
                    throw new NotSupportedException(StringLookup.GetMessage("", 60549));
            }
        }

        private static GeoRssCircle ParseSimple(XElement root)
        {
            var value = root.Value;
            // The text before the last space is the center and the rest is the radius, so "45.2
            // -71.5 500" gives center "45.2 -71.5" and radius "500"; text with no space makes
            // Substring throw ArgumentOutOfRangeException.
            var location = value.Substring(0, value.LastIndexOf(' '));
            double radius;

            // NumberStyles.Any with the invariant culture accepts signs, exponents and thousands
            // separators, so "1,000" reads as 1000; unparsable text throws.
            if (!double.TryParse(value.Substring(location.Length + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out radius))
            {
                throw new Exception(StringLookup.GetMessage("", 61823));
            }

            return new GeoRssCircle { Center = GeoRssPoint.ParseMany(location, 2, GeoRssFeedFormat.SIMPLE, 1, 1).First(), Radius = radius };
        }
    }
}
