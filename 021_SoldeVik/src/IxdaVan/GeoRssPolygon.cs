/*
 * Models a GeoRSS polygon as one exterior ring plus zero or more interior rings, and converts it
 * between XML and Xt polygon objects. Parse picks the simple or GML reader by feed format, and
 * both readers build the rings through GeoRssRing.Parse. SerializeSimple writes only the exterior
 * ring's points, while SerializeGml wraps each ring's own XML in a named child element.
 * FromXtGeometry yields one polygon per part of the source geometry, and QueryXtGeometry copies
 * the rings back into an existing XtPolygon. Equality, hashing and extent are built from the rings
 * on top of the base geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.GeoRss;
using Resources = SoldeVik.IxdaVan.Core.Properties.Resources;

namespace IxdaVan {
	sealed class GeoRssPolygon : GeoRssGeometry {
		GeoRssRing _exteriorRing;
		IEnumerable<GeoRssRing> _interiorRings;

		public GeoRssPolygon()
			: base(GeoRssGeometryType.Polygon) {
			ExteriorRing = null;
			// Starts with an empty sequence rather than null, so serializing, comparing and
			// hashing work when no holes are set.
			InteriorRings = Enumerable.Empty<GeoRssRing>();
		}

		public GeoRssRing ExteriorRing {
			get { return _exteriorRing; }
			set { _exteriorRing = value; }
		}

		public IEnumerable<GeoRssRing> InteriorRings {
			get { return _interiorRings; }
			set { _interiorRings = value; }
		}

		protected override XElement SerializeSimple() {
			IEnumerable<GeoRssPoint> points = ExteriorRing.Points;

			// The simple form must be closed: A,B,C,A is written unchanged, while A,B,C gets A
			// appended to become A,B,C,A. First() throws on an empty ring.
			if (points.First().Equals(points.Last()) == false) {
				points = points.Concat(new[] {points.First()});
			}

			return new XElement(XmlNames.XmlElementNames.GeoRssElementNames.ElementName5,
			                    GeoRssExtensions.ToGeoRssString(points, GeoRssFeedFormat.SIMPLE));
		}

		protected override XElement SerializeGml() {
			XName name = XmlNames.XmlElementNames.GmlElementNames.GmlName5;
			// The exterior ring comes first, followed by one wrapper per interior ring in
			// enumeration order; the array becomes the child content of the polygon element.
			object[] os =
				new[] {new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName11, ExteriorRing.ToXml(GeoRssFeedFormat.GML))}.Concat(
					InteriorRings.Select(p => new XElement(XmlNames.XmlElementNames.GmlElementNames.GmlName12, p.ToXml(GeoRssFeedFormat.GML)))).
					ToArray();

			return new XElement(name, os);
		}

		public static GeoRssPolygon Parse(XElement element, GeoRssFeedFormat format,
		                                  GeoRssCoordinateSystem coordinateSystem) {
			if (format == GeoRssFeedFormat.SIMPLE) {
				return DeserializeSimple(element, coordinateSystem);
			} else if (format == GeoRssFeedFormat.GML) {
				return DeserializeGml(element, coordinateSystem);
			}

			throw new NotSupportedException("Unsupported GeoRss feed format.");
		}

		public static IEnumerable<GeoRssPolygon> FromXtGeometry(IXtGeometry geometry,
		                                                        GeometryInfo info) {
			if (geometry is XtPolygon == false) {
				throw new ArgumentException(Resources.Strings.Exceptions.ArgNotOfType, "geometry");
			}

			var polygons = new List<GeoRssPolygon>();

			// Each part is cast to XtPolygon, so a part of another type throws during the loop.
			foreach (var polygon in geometry.Parts.Cast<XtPolygon>()) {
				polygons.Add(new GeoRssPolygon {
				                               	ExteriorRing = GeoRssRing.FromXtGeometry(polygon.ExteriorRing, info),
				                               	InteriorRings =
				                               		polygon.InteriorRings.Select(r => GeoRssRing.FromXtGeometry(r, info))
				});
			}

			return polygons;
		}

		static GeoRssPolygon DeserializeSimple(XElement element, GeoRssCoordinateSystem coordinateSystem) {
			// The simple form carries no holes, so InteriorRings stays the empty sequence set by
			// the constructor.
			return
				new GeoRssPolygon
				{
					ExteriorRing = GeoRssRing.Parse(element, GeoRssFeedFormat.SIMPLE, coordinateSystem)
				};
		}

		static GeoRssPolygon DeserializeGml(XElement element, GeoRssCoordinateSystem coordinateSystem) {
			// The system is resolved once and handed to every ring, so all rings share it.
			GeoRssCoordinateSystem system = GeoRssCoordinateSystem.Deserialize(element, GeoRssFeedFormat.GML, coordinateSystem);

			XElement exterior = element.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName11);
			if (exterior == null) {
				throw new Exception(Resources.Strings.Messages.PolygonMissesExteriorRing);
			}
			// The ring element sits inside the exterior wrapper, matching the nesting SerializeGml
			// writes.
			GeoRssRing linearRing = GeoRssRing.Parse(exterior.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName4),
			                                         GeoRssFeedFormat.GML, system);

			// Deferred: a malformed interior ring only throws when InteriorRings is first
			// enumerated.
			IEnumerable<GeoRssRing> interiors =
				element.Elements(XmlNames.XmlElementNames.GmlElementNames.GmlName12).Select(
					e =>
					GeoRssRing.Parse(e.Element(XmlNames.XmlElementNames.GmlElementNames.GmlName4), GeoRssFeedFormat.GML, system));

			var polygon = new GeoRssPolygon();
			polygon.CoordinateSystem = system;
			polygon.ExteriorRing = linearRing;
			polygon.InteriorRings = interiors;

			return polygon;
		}

		public override bool Equals(object obj) {
			GeoRssPolygon other = obj as GeoRssPolygon;
			
			if(!base.Equals(obj))
				return false;
			
			// Interior rings must match in the same order, not just as a set.
			return ExteriorRing.Equals(other.ExteriorRing) && InteriorRings.SequenceEqual(other.InteriorRings);
		}

		public override int GetHashCode() {
			// XOR makes the hash independent of interior ring order; two identical holes cancel
			// each other out.
			return base.GetHashCode() ^ ExteriorRing.GetHashCode()
			       ^ InteriorRings.Aggregate(0, (result, x) => result ^ x.GetHashCode());
		}

		protected override SimpleExtent CalculateExtent() {
			// Holes cannot widen the bounds, so the exterior ring alone gives the extent.
			return ExteriorRing.Extent;
		}

		public override void QueryXtGeometry(IXtGeometry geometry) {
			// Targets that are null or not polygons are ignored silently, unlike FromXtGeometry,
			// which throws.
			if (geometry == null) return;
			if (geometry is XtPolygon == false) return;

			var polygon = (XtPolygon)geometry;
			var outer = new XtRing();
			ExteriorRing.QueryXtGeometry(outer);
			polygon.ExteriorRing = outer;

			// Deferred: each enumeration of the target's InteriorRings builds new XtRing objects.
			polygon.InteriorRings = InteriorRings.Select(r => {
			                                             	var inner = new XtRing();
			                                             	r.QueryXtGeometry(inner);
			                                             	return inner;
			                                             });
		}
	}
}
