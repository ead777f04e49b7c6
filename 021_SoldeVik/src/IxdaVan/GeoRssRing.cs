/*
 * Models a closed GeoRSS ring as an ordered sequence of points, used as the building block of
 * polygons. Parse reads the simple form from the element's text and rejects rings whose first and
 * last points differ. It reads the GML form through GeoRssLineGeometry and takes its segments as
 * the points. Only GML output is produced here, as a ring element holding one coordinate-string
 * child. Conversion to and from Xt rings maps point by point.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.GeoRss;
using Resources = SoldeVik.IxdaVan.Core.Properties.Resources;

namespace IxdaVan {
	sealed class GeoRssRing : GeoRssGeometry {
		IEnumerable<GeoRssPoint> _points;

		public GeoRssRing()
			: base(GeoRssGeometryType.Ring) {
			Points = Enumerable.Empty<GeoRssPoint>();
		}

		public IEnumerable<GeoRssPoint> Points {
			get { return _points; }
			set { _points = value; }
		}

		protected override XElement SerializeSimple() {
			// A ring has no simple element of its own; GeoRssPolygon.SerializeSimple writes the
			// exterior points directly.
			return null;
		}

		protected override XElement SerializeGml() {
			return new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName4,
			                    new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName7, GeoRssExtensions.ToGeoRssString(Points, GeoRssFeedFormat.GML)));
		}

		public static GeoRssRing Parse(XElement element, GeoRssFeedFormat format,
		                               GeoRssCoordinateSystem coordinateSystem) {
			if (format == GeoRssFeedFormat.SIMPLE) {
				return DeserializeSimple(element, coordinateSystem);
			} else if (format == GeoRssFeedFormat.GML) {
				return DeserializeGml(element, coordinateSystem);
			}

			throw new System.NotSupportedException("Unsupported GeoRss feed format.");
		}

		public static GeoRssRing FromXtGeometry(IXtGeometry geometry,
		                                        GeometryInfo info) {
			if (geometry is XtRing == false) {
				throw new System.ArgumentException(Resources.Strings.Exceptions.ArgNotOfType, "geometry");
			}
			// The points come straight from GeoRssPoint.FromGeometry, with no closure check.
			return new GeoRssRing {Points = GeoRssPoint.FromGeometry(geometry, info)};
		}

		static GeoRssRing DeserializeSimple(XElement element, GeoRssCoordinateSystem coordinateSystem) {
			var points = GeoRssPoint.ParseMany(element.Value, 2,
			                                   GeoRssFeedFormat.SIMPLE, 4, int.MaxValue);
			// The closure check compares only the first and last points; for example A,B,C,A
			// passes and A,B,C throws.
			if (points.First().Equals(points.Last()) == false) {
				throw new System.Exception(Resources.Strings.Messages.LinearRingNotClosed);
			}

			return new GeoRssRing {Points = points};
		}

		static GeoRssRing DeserializeGml(XElement element, GeoRssCoordinateSystem coordinateSystem) {
			GeoRssLineGeometry line = GeoRssLineGeometry.Deserialize(element, GeoRssFeedFormat.GML, coordinateSystem);

			return
				new GeoRssRing
				{
					CoordinateSystem = line.CoordinateSystem,
					Points = line.Segments
				};
		}

		public override bool Equals(object obj) {
			GeoRssRing other = (GeoRssRing) obj;
			
			if(!base.Equals(obj)) return false;
			
			return Points.SequenceEqual(other.Points);
		}

		public override int GetHashCode() {
			// Folds XOR over the points, starting from the base hash; in a closed ring A,B,C,A the
			// repeated A cancels out, leaving base^B^C.
			return Points.Aggregate(base.GetHashCode(), (result, x) => result ^ x.GetHashCode());
		}

		protected override SimpleExtent CalculateExtent() {
			// The extent is the union of the extents of the individual points.
			return SimpleExtent.GetTotalExtent(Points.Select(p => p.Extent));
		}

		public override void QueryXtGeometry(IXtGeometry geometry) {
			if (geometry == null) return;
			if (geometry is XtRing == false) return;

			var ring = (XtRing) geometry;
			// Deferred: new XtPoint objects are built on each enumeration of the target's Points.
			ring.Points = Points.Select(p => {
			                            	var point = new XtPoint();
			                            	p.QueryXtGeometry(point);
			                            	return point;
			                            });
		}
	}
}
