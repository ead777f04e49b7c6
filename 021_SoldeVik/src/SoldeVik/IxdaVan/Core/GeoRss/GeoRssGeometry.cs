/*
 * Holds the state shared by every GeoRSS geometry and the pipeline that turns XtGeometry objects
 * into GeoRSS geometries and XML. CreateGeometry prepares an input with Simplify and Densify,
 * dispatches on its geometry type to the point, line or polygon converters, then stamps one
 * coordinate system on every result. ToXml asks the subclass for its simple or GML element, lets
 * the coordinate system decorate it, and appends elevation, floor, radius and feature elements.
 * SimpleExtent holds bounding boxes, which subclasses compute through CalculateExtent, and
 * GeometryInfo carries the conversion options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core.GeoRss
{
    public abstract class GeoRssGeometry
    {
        /// <summary>
        /// Cache for Extent, filled on first read.
        /// </summary>
        private SimpleExtent _extent;
        /// <summary>
        /// This field and the next two are nullable so "never set" can be told apart from zero. The
        /// getters report 0 in both cases, but SerializeExtraParameters writes only values that
        /// were set, including an explicit 0.
        /// </summary>
        private double? _elev;
        private int? _floor;
        private double? _bufferRadius;
        private SyndicationItem _item;
        private GeoRssGeometryType _geometryType;
        private string _featureType;
        private string _featureName;
        private string _rel;
        private GeoRssCoordinateSystem _coordinateSystem;

        public GeoRssGeometry(GeoRssGeometryType geometryType)
        {
            GeometryType = geometryType;
            // Subclasses start with the default system. CreateGeometry and DeserializeGml-style
            // readers overwrite it.
            CoordinateSystem = GeoRssCoordinateSystem.Default;
        }


        public SyndicationItem RssItem
		{
			get
			{
				return this._item;
			}
			set
			{
				this._item = value;
			}
		}
        public GeoRssGeometryType GeometryType
        {
            get => _geometryType;
            private set => _geometryType = value;
        }
        public double Elev
        {
            get => _elev ?? 0;
            set => _elev = value;
        }
        public int Floor
        {
            get => _floor ?? 0;
            set => _floor = value;
        }
        public double BufferRadius
        {
            get => _bufferRadius ?? 0;
            set => _bufferRadius = value;
        }
        public string FeatureType
        {
            get => _featureType;
            set => _featureType = value;
        }
        public string FeatureName
        {
            get => _featureName;
            set => _featureName = value;
        }
        public string Relationship
        {
            get => _rel;
            set => _rel = value;
        }
        public GeoRssCoordinateSystem CoordinateSystem
        {
            get => _coordinateSystem;
            set => _coordinateSystem = value;
        }
        /// <summary>
        /// Computed once through the subclass's CalculateExtent and reused on every later read.
        /// </summary>
        public SimpleExtent Extent => _extent ?? (_extent = CalculateExtent());




        public XElement[] ToXml(GeoRssFeedFormat format)
        {
            XElement element = null;
            switch (format)
            {
                case GeoRssFeedFormat.SIMPLE:
                    element = this.SerializeSimple();
                    break;
                case GeoRssFeedFormat.GML:
                    element = this.SerializeGml();
                    break;
            }
            // The coordinate system adds its own information to the geometry element just
            // produced.
            this.CoordinateSystem.Serialize(element, format);
            IEnumerable<XElement> extraParameters = this.SerializeExtraParameters();
            // The geometry element always comes first, followed by the optional extra elements in
            // the order SerializeExtraParameters builds them.
            return new XElement[] { element }.Concat(extraParameters).ToArray();
        }




        public static IEnumerable<GeoRssGeometry> CreateGeometry(IXtGeometry geometry, GeometryInfo geometryInfo)
        {
            IEnumerable<GeoRssGeometry> result = null;
            GeoRssCoordinateSystem coordinateSystem = null;

            // Simplify and then Densify, using the GeometryInfo tolerances (both 0 by default),
            // are called on the incoming geometry before any conversion.
            geometry.Simplify();
            geometry.Densify(geometryInfo.DensifyDeviation, geometryInfo.DensifySegmentLength);
            result = CreateGeometryFromIXtGeometry(geometry, geometryInfo);
            // One coordinate system, derived from the spatial reference and the UseZ flag, is
            // assigned to every created geometry, replacing the defaults the converters left.
            coordinateSystem = GeoRssCoordinateSystem.FromSpatialReference(geometry.SpatialReference, geometryInfo.UseZ);
            foreach (GeoRssGeometry gsg in result)
            {
                gsg.CoordinateSystem = coordinateSystem;
            }

            return result;
        }
        private static IEnumerable<GeoRssGeometry> CreateGeometryFromIXtGeometry(IXtGeometry geometry, GeometryInfo geometryInfo)
        {
            // A null or empty geometry yields an empty sequence instead of an error.
            if (geometry == null || geometry.IsEmpty)
                return Enumerable.Empty<GeoRssGeometry>();

            switch (geometry.Bridge.GeometryType)
            {
                // Single points and multipoints share the point converter.
                case XtGeometryType.Point:
                case XtGeometryType.Multipoint:
                    return GeoRssPoint.FromGeometry(geometry, geometryInfo).Cast<GeoRssGeometry>();
                case XtGeometryType.Line:
                    return GeoRssLineGeometry.FromGeometry(geometry, geometryInfo).Cast<GeoRssGeometry>();
                case XtGeometryType.Polygon:
                    return GeoRssPolygon.FromXtGeometry(geometry, geometryInfo).Cast<GeoRssGeometry>();
                // Geometry types other than point, multipoint, line and polygon yield nothing.
                default:
                    return Enumerable.Empty<GeoRssGeometry>();
            }
        }
        private IEnumerable<XElement> SerializeExtraParameters()
        {
            IList<XElement> elements = new List<XElement>();

            if (this._elev.HasValue)
                elements.Add(new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName10, this._elev.Value));
            if (this._floor.HasValue)
                elements.Add(new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName11, this._floor.Value));
            if (this._bufferRadius.HasValue)
                elements.Add(new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName12, this._bufferRadius.Value));
            // Strings are written only when non-null and non-empty.
            if (!string.IsNullOrEmpty(this.FeatureType))
                elements.Add(new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName7, this.FeatureType));
            if (!string.IsNullOrEmpty(this.FeatureName))
                elements.Add(new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName8, this.FeatureName));
            if (!string.IsNullOrEmpty(this.Relationship))
                elements.Add(new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName9, this.Relationship));

            return elements;
        }

        /// <summary>
        /// Compares only the coordinate systems. Subclasses call this first and then compare their
        /// own data.
        /// </summary>
        public override bool Equals(object obj)
		{
			return this.CoordinateSystem.Equals(((GeoRssGeometry)obj).CoordinateSystem);
		}

		public override int GetHashCode()
		{
			return this.CoordinateSystem.GetHashCode();
		}

        /// <summary>
        /// Called at most once per instance through the Extent cache.
        /// </summary>
        protected abstract SimpleExtent CalculateExtent();

        protected abstract XElement SerializeSimple();

        protected abstract XElement SerializeGml();

        /// <summary>
        /// Implementations copy this geometry's data into the given XtGeometry.
        /// </summary>
        public abstract void QueryXtGeometry(IXtGeometry geometry);

        /// <summary>
        /// Axis-aligned bounding box whose four bounds are fixed at construction.
        /// </summary>
        public class SimpleExtent
        {
            private double xMin;
            private double yMin;
            private double xMax;
            private double yMax;

            public SimpleExtent(double xMin, double yMin, double xMax, double yMax)
            {
                XMin = xMin;
                XMax = xMax;
                YMin = yMin;
                YMax = yMax;
            }
            public double XMin
            {
                get => xMin;
                private set => xMin = value;
            }
            public double YMin
            {
                get => yMin;
                private set => yMin = value;
            }
            public double XMax
            {
                get => xMax;
                private set => xMax = value;
            }
            public double YMax
            {
                get => yMax;
                private set => yMax = value;
            }
            /// <summary>
            /// Merges boxes by taking the smallest minima and the largest maxima. For example,
            /// (1,2,3,4) and (0,5,2,6), given as xMin, yMin, xMax, yMax, merge to (0,2,3,6).
            /// </summary>
            public static SimpleExtent GetTotalExtent(IEnumerable<SimpleExtent> extents)
            {
                // With no extents, the result spans the whole double range.
                if (!extents.Any())
                    return new SimpleExtent(double.MinValue, double.MinValue, double.MaxValue, double.MaxValue);

                // Seeds are inverted (minima at MaxValue, maxima at MinValue), so the first extent
                // always replaces them.
                double xMin = double.MaxValue,
                       xMax = double.MinValue,
                       yMin = double.MaxValue,
                       yMax = double.MinValue;

                foreach (SimpleExtent e in extents)
                {
                    if (e.XMin < xMin) xMin = e.XMin;
                    if (e.XMax > xMax) xMax = e.XMax;
                    if (e.YMin < yMin) yMin = e.YMin;
                    if (e.YMax > yMax) yMax = e.YMax;
                }

                return new SimpleExtent(xMin, yMin, xMax, yMax);
            }
        }

        /// <summary>
        /// Options for CreateGeometry: whether Z values are used for the coordinate system, and the
        /// tolerances passed to Densify.
        /// </summary>
        public sealed class GeometryInfo
        {
            private bool _useZ;
            private double _densifyDeviation;
            private double _densifySegmentLength;

            /// <summary>
            /// Defaults: Z values are used, and both densify settings are 0.
            /// </summary>
            public GeometryInfo()
            {
                UseZ = true;
                DensifyDeviation = 0;
                DensifySegmentLength = 0;
            }

            public bool UseZ
            {
                get => _useZ;
                set => _useZ = value;
            }
            public double DensifyDeviation
            {
                get => _densifyDeviation;
                set => _densifyDeviation = value;
            }
            public double DensifySegmentLength
            {
                get => _densifySegmentLength;
                set => _densifySegmentLength = value;
            }
        }
    }
    
}
