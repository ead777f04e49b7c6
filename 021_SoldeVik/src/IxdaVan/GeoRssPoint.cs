/*
 * Holds one GeoRSS point as a coordinate array and converts it to and from SIMPLE, GML and GEO
 * feed XML and to and from XtPoint geometries. GML text keeps the stored coordinate order, while
 * SIMPLE text holds the first two coordinates swapped, so parsing and formatting reverse them in
 * both directions. ParseMany checks the token count and splits the text into points; each
 * Deserialize variant finds the right element and delegates to it. Numbers are always read and
 * written with the invariant culture, so the decimal separator does not depend on the machine's
 * locale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using System.Globalization;
using System.Xml.Serialization;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
    internal sealed class GeoRssPoint : GeoRssGeometry
    {
        #region Members
        /// <summary>
        /// Backing field for point location
        /// </summary>
        private double[] _location;
        #endregion Members

        #region Constructors
        public GeoRssPoint()
            : base(GeoRssGeometryType.Point)
        {
            // Starts as an empty array, so X, Y and Z throw IndexOutOfRangeException until
            // Coordinates is assigned.
            Coordinates = new double[0];
        }
        #endregion Constructors

        #region Properties
        public double[] Coordinates
        {
            get { return _location; }
            set { _location = value; }
        }

        public double X { get { return Coordinates[0]; } }

        public double Y { get { return Coordinates[1]; } }

        public double Z { get { return Coordinates[2]; } }
        #endregion Properties

        #region Serialization
        protected override XElement SerializeSimple()
        {
            return new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName2, ToFormattedString(GeoRssFeedFormat.SIMPLE));
        }

        protected override XElement SerializeGml()
        {
            return new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName1,
                new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName6, ToFormattedString(GeoRssFeedFormat.GML)));
        }
        #endregion Serialization

        #region System.Object
        public override bool Equals(object obj)
        {
            var other = obj as GeoRssPoint;

            if (other == null || !base.Equals(obj))
            {
                return false;
            }

            // Compares element by element, so two points are equal only when both base state and
            // every coordinate match in order.
            return Enumerable.SequenceEqual(other.Coordinates, Coordinates);
        }

        public override int GetHashCode()
        {
            // XOR-combines the coordinate hashes with the base hash, so points that compare equal
            // under Equals yield the same hash.
            return base.GetHashCode() ^ Coordinates.Aggregate(base.GetHashCode(), (result, x) => result ^ x.GetHashCode());
        }
        #endregion System.Object

        #region Protected Methods
        public string ToFormattedString(GeoRssFeedFormat format)
        {
            IEnumerable<double> coords = null;
            switch (format)
            {
                case GeoRssFeedFormat.GML:
                {
                    coords = Coordinates;
                    break;
                }
                case GeoRssFeedFormat.SIMPLE:
                {
                    // SIMPLE text keeps only two values in reverse of stored order; for
                    // Coordinates {10.5, 59.9, 3} the output is "59.9 10.5" and Z is dropped.
                    coords = Coordinates.Take(2).Reverse();
                    break;
                }
                default:
                    throw new ArgumentException("Invalid GeoRss format specified", "format");
            }
            
            var delim = " ";

            return string.Join(delim, coords.Select(c => c.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        protected override SimpleExtent CalculateExtent()
        {
            // A single point gives a zero-size extent whose minimum and maximum corners are the
            // same.
            return new SimpleExtent(X, Y, X, Y);
        }

        public override void QueryXtGeometry(SoldeVik.IxdaVan.Core.IXtGeometry geometry)
        {
            if (geometry == null)
                return;

            // Any geometry that is not an XtPoint is left unchanged without an error.
            var point = geometry as XtPoint;
            if (point == null)
                return;

            point.X = X;
            point.Y = Y;

            // Z is copied only when exactly three coordinates are stored; otherwise the target's Z
            // is left as it was.
            if (Coordinates.Length == 3)
            {
                point.Z = Z;
            }
        }

        public static IEnumerable<GeoRssPoint> ParseMany(string value, int dim, GeoRssFeedFormat format, int min = 1, int max = int.MaxValue)
        {
            // An empty separator array makes Split break on whitespace, and RemoveEmptyEntries
            // drops blanks caused by repeated spaces.
            var values = value.Split(new char[] { }, StringSplitOptions.RemoveEmptyEntries);

            var count = values.Length / dim;
            var rem = values.Length % dim;

            // Rejects a token count that is not a whole number of points or falls outside
            // min..max; for "1 2 3 4 5" with dim 2, count is 2 and rem is 1, so it throws. A dim
            // of zero throws DivideByZeroException at the division above.
            if (count < min || count > max || rem != 0)
                throw new Exception("");

            // Parsing runs at call time, so a bad number throws here rather than when the result
            // is enumerated.
            var coords = values
                .Select(d => ParseDouble(d.Trim()))
                .ToArray();

            return Enumerable.Range(0, coords.Length / dim)
                .Select(i =>
                {
                    var crds = coords.Skip(i * dim).Take(dim);
                    return new GeoRssPoint()
                    {
                        Coordinates = (format == GeoRssFeedFormat.GML ? crds : crds.Reverse()).ToArray()
                    };
                });
        }

        public static double ParseDouble(string value)
        {
            double outValue = 0.0;
            // NumberStyles.Any also accepts signs, exponents, thousands separators and currency
            // symbols; any other text throws ArgumentException with the resource message formatted
            // with the input.
            if (!double.TryParse(value.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out outValue))
            {
                throw new ArgumentException(string.Format(Res.Get("GeoRssStrings.GeoRssInvalidCoordinates"), value), "value");
            }

            return outValue;
        }
       
        public static GeoRssPoint Deserialize(XElement value, GeoRssFeedFormat format, GeoRssCoordinateSystem defaultCoordSys)
        {
            switch (format)
            {
                case GeoRssFeedFormat.SIMPLE:
                    return DeserializeSimple(value, defaultCoordSys);
                case GeoRssFeedFormat.GML:
                    return DeserializeGml(value, defaultCoordSys);
                case GeoRssFeedFormat.GEO:
                    return DeserializeGeo(value, defaultCoordSys);
                default:
                    throw new NotSupportedException("Invalid format.");
            }
        }
       
        public static IEnumerable<GeoRssPoint> FromGeometry(IXtGeometry geometry, GeometryInfo geomInfo)
        {
            // Initialize point array
            var points = new List<GeoRssPoint>();
            double[] location = new double[geomInfo.UseZ ? 3 : 2];

            // Create GeoRSS Points for each XtPoint contained in XtGeometry
            foreach (XtPoint crds in geometry.Points.Cast<XtPoint>())
            {
                location[0] = crds.X;
                location[1] = crds.Y;
                if (geomInfo.UseZ)
                {
                    location[2] = crds.Z;
                }

                // The shared buffer is cloned so each point owns its own array; without the copy
                // every point would show the last point's values.
                points.Add(new GeoRssPoint() { Coordinates = (double[])location.Clone() });
            }

            return points;
        }
       
        #endregion Protected Methods

        #region Private Methods
        private static GeoRssPoint DeserializeSimple(XElement value, GeoRssCoordinateSystem defaultCoordSys)
        {
            // Demands exactly one two-value pair and leaves CoordinateSystem unset.
            return ParseMany(value.Value, 2, GeoRssFeedFormat.SIMPLE, 1, 1).First();
        }
       
        private static GeoRssPoint DeserializeGml(XElement value, GeoRssCoordinateSystem defaultCoordSys)
        {
             var point = value.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName6);
            if (point == null)
            {
                throw new Exception(Res.Get("GeoRssStrings.GeoRssMalformedElement"));
            }

            GeoRssCoordinateSystem coordSys = GeoRssCoordinateSystem.Deserialize(value, GeoRssFeedFormat.GML, defaultCoordSys);
            // The dimension comes from the coordinate system read from the element, so a
            // three-dimensional GML point must supply exactly three values.
            var geom = ParseMany(point.Value, coordSys.Dimension, GeoRssFeedFormat.GML, 1, 1).First();
            geom.CoordinateSystem = coordSys;
            return geom;
        }
       
        private static GeoRssPoint DeserializeGeo(XElement value, GeoRssCoordinateSystem defaultCoordSys)
        {
            var lat = value.Element(XmlNames.XmlElementNames.PositionElementNames.PositionName1);
            var lon = value.Element(XmlNames.XmlElementNames.PositionElementNames.PositionName2);

            // Make sure we have a lat/lon
            if (lat == null || lon == null)
            {
                throw new Exception(Res.Get("GeoRssStrings.GeoRssMalformedPoint"));
            }

            return new GeoRssPoint
            { 
                Coordinates = new []{ ParseDouble(lon.Value), ParseDouble(lat.Value) }
            };
        }
        #endregion
    }
}
