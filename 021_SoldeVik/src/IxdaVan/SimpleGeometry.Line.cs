/*
 * Models a GeoRSS line as an ordered sequence of points and converts it between the simple and GML
 * XML encodings and XtLine geometries. Reading goes through Deserialize, which picks
 * DeserializeSimple or DeserializeGml by feed format. Writing goes through the base class's ToXml,
 * which calls SerializeSimple or SerializeGml. FromGeometry splits an XtLine into one instance per
 * part, and QueryXtGeometry copies the points back into an XtLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.GeoRss;

namespace IxdaVan
{
    internal sealed class GeoRssLineGeometry : GeoRssGeometry
    {
        /// <summary>
        /// Starts as an empty sequence, so a freshly built line can be serialized and measured
        /// without null checks. It may later hold a deferred LINQ query, which is re-evaluated on
        /// each enumeration.
        /// </summary>
        private IEnumerable<GeoRssPoint> _points;

        public GeoRssLineGeometry() : base(GeoRssGeometryType.Line)
        {
            _points = Enumerable.Empty<GeoRssPoint>();
        }


        public IEnumerable<GeoRssPoint> Segments
        {
            get => _points;
            set => _points = value;
        }

        protected override XElement SerializeSimple()
        {
            return new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName3, GeoRssExtensions.ToGeoRssString(this.Segments, GeoRssFeedFormat.SIMPLE));
        }
        protected override XElement SerializeGml()
        {
            return new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName2, new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName7, GeoRssExtensions.ToGeoRssString(this.Segments, GeoRssFeedFormat.GML)));
        }

        /// <summary>
        /// The base comparison covers only the coordinate system. The point sequences must also
        /// match element by element, in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = (GeoRssLineGeometry)obj;

            if (!base.Equals(obj))
                return false;

            return Enumerable.SequenceEqual(Segments, other.Segments);
        }
        public override int GetHashCode()
        {
            // XOR-folds each point's hash onto the coordinate-system hash, so equal lines always
            // hash equally. Point order does not affect the result, so a reversed line hashes the
            // same.
            return this.Segments.Aggregate(base.GetHashCode(), (result, x) => result ^ x.GetHashCode());
        }
        protected override SimpleExtent CalculateExtent()
        {
            // Takes the union of the point extents. With no points, GetTotalExtent returns its
            // widest possible box.
            return SimpleExtent.GetTotalExtent(this.Segments.Select(p => p.Extent));
        }
        public override void QueryXtGeometry(IXtGeometry geometry)
        {
            // A non-null geometry that is not an XtLine is ignored without error.
            if (geometry == null || geometry is XtLine == false)
                return;

            XtLine otherLine = (XtLine)geometry;
            // The projection is deferred, so a new XtPoint is created and filled each time Points
            // is enumerated.
            otherLine.Points = this.Segments.Select(p =>
            {
                XtPoint po = new XtPoint();
                p.QueryXtGeometry(po);
                return po;
            });
        }




        public static GeoRssLineGeometry Deserialize(XElement element, GeoRssFeedFormat format, GeoRssCoordinateSystem coordinateSystem)
        {
            if (format == GeoRssFeedFormat.SIMPLE)
                return DeserializeSimple(element, coordinateSystem);
            if (format == GeoRssFeedFormat.GML)
                return DeserializeGml(element, coordinateSystem);
            throw new NotSupportedException("The specified format is not supported.");
        }
        public static IEnumerable<GeoRssLineGeometry> FromGeometry(IXtGeometry geometry, GeometryInfo geometryInfo)
        {
            if (!(geometry is XtLine))
                throw new ArgumentException("The specified Esri geometry is not a line geometry.", "geometry");

            List<GeoRssLineGeometry> result = new List<GeoRssLineGeometry>();

            // Each part becomes its own line. Its coordinate system stays the default, and
            // CreateGeometry replaces it afterwards.
            foreach (var part in geometry.Parts)
            {
                var line = new GeoRssLineGeometry();
                line.Segments = GeoRssPoint.FromGeometry(part, geometryInfo);
                result.Add(line);
            }

            return result;
        }
        private static GeoRssLineGeometry DeserializeSimple(XElement element, GeoRssCoordinateSystem coordinateSystem)
        {
            // The simple encoding is always read with two coordinates per point. The
            // coordinateSystem argument is not used, so the result keeps the default set by the
            // base constructor.
            return new GeoRssLineGeometry()
            {
                Segments = GeoRssPoint.ParseMany(element.Value, 2, GeoRssFeedFormat.SIMPLE, 2, int.MaxValue)
            };
        }
        private static GeoRssLineGeometry DeserializeGml(XElement element, GeoRssCoordinateSystem parentCoordinateSystem)
        {
            IEnumerable<GeoRssPoint> points = null;
            // The resolved system also supplies the dimension used to parse every coordinate
            // source below.
            GeoRssCoordinateSystem coordinateSystem = GeoRssCoordinateSystem.Deserialize(element, GeoRssFeedFormat.GML, parentCoordinateSystem);

            XElement coordinatesElement = element.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName7);
            if (coordinatesElement != null)
                points = GeoRssPoint.ParseMany(coordinatesElement.Value, coordinateSystem.Dimension, GeoRssFeedFormat.GML, 2, int.MaxValue);

            // Later sources replace earlier ones: point elements override the coordinates element,
            // and patch elements override both. For example, an element with both a coordinates
            // child and point children yields the point children.
            var pointElements = element.Elements(XmlNames.XmlElementNames.GmlElementNames.GmlName6);
            if (pointElements != null && pointElements.Any())
                points = pointElements.Select(p => GeoRssPoint.ParseMany(p.Value, coordinateSystem.Dimension, GeoRssFeedFormat.GML, 1, 1).First());

            var patchElements = element.Elements(XmlNames.XmlElementNames.GmlElementNames.GmlName8);
            if (patchElements != null && patchElements.Any())
                points = patchElements.Select(p => GeoRssPoint.Deserialize(p.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName1), GeoRssFeedFormat.GML, coordinateSystem));

            // Any forces the deferred queries to run, so a parse error in the first item surfaces
            // here rather than later.
            if (points == null || !points.Any())
                throw new Exception("This line geometry does not contain parts.");

            return new GeoRssLineGeometry()
            {
                CoordinateSystem = coordinateSystem,
                Segments = points
            };
        }
    }
}
