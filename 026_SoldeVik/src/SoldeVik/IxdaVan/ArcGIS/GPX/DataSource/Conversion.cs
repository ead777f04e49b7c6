/*
 * Maps GPX field and feature types to their Esri equivalents and turns GPX features into Esri
 * geometries in the WGS84 spatial reference held by SpatialReference. GetEsriShape on a feature
 * picks the point, route or track overload by the feature's runtime interface. Points become
 * Z-aware map points, routes become single-part polylines, and tracks become polylines with one
 * part per segment. Each polyline is built from the point conversion, so missing elevations are
 * handled the same way everywhere. SpatialReference is also used by the class helper for extents
 * and geometry definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IxdaVan;
using SoldeVik.GPX;
using SoldeVik.Utils.AL;
using IGeoPoint = IxdaVan.IGeoPoint;
using IPointCollection2 = IxdaVan.IPointCollection2;
using ISegmentCollection2 = IxdaVan.ISegmentCollection2;

namespace SoldeVik.IxdaVan.ArcGIS.GPX.DataSource {

    public static class Conversion {

        #region Constants

        /// <summary>
        /// Every geometry, envelope and shape field built in this namespace uses this reference, so
        /// they all share one coordinate system.
        /// </summary>
        internal static readonly ISpatialReference SpatialReference = SpatialReferences.WGS84;

        #endregion

        #region Methods

        public static esriFieldType ToEsri(this GpxFieldType fieldType) {

            switch (fieldType) {
                case GpxFieldType.String:
                    return esriFieldType.esriFieldTypeString;

                case GpxFieldType.Integer:
                    return esriFieldType.esriFieldTypeInteger;

                case GpxFieldType.Double:
                    return esriFieldType.esriFieldTypeDouble;

                case GpxFieldType.DateTime:
                    return esriFieldType.esriFieldTypeDate;
            }

            // Any field type not matched above, such as a value added to GpxFieldType later, falls
            // back to a string field.
            return esriFieldType.esriFieldTypeString;
        }

        /// <summary>
        /// Waypoints, route points and track points are all single points, while routes and tracks
        /// are lines.
        /// </summary>
        public static esriGeometryType ToEsri(this GpxFeatureType featureType) {

            switch (featureType) {
                case GpxFeatureType.WayPoint:
                case GpxFeatureType.RoutePoint:
                case GpxFeatureType.TrackPoint:
                    return esriGeometryType.esriGeometryPoint;

                case GpxFeatureType.Route:
                case GpxFeatureType.Track:
                    return esriGeometryType.esriGeometryPolyline;
            }

            // Unmatched feature types yield esriGeometryAny rather than throwing.
            return esriGeometryType.esriGeometryAny;
        }

        #endregion

        #region IFeature Extensions

        public static IGeometry GetEsriShape(this IGpxFeature feature) {

            // The cases are tried in order, so a feature that implements more than one of these
            // interfaces is converted by the first one it matches.
            switch (feature) {
                case IGeoPoint point:
                    return point.GetEsriShape();

                case IPointCollection2 route:
                    return route.GetEsriShape();

                case ISegmentCollection2 track:
                    return track.GetEsriShape();
            }

            // A feature matching none of the three interfaces has no shape, and the caller gets
            // null.
            return null;
        }

        #endregion

        #region Gpx Types Extensions
        
        public static IGeometry GetEsriShape(this IGeoPoint point) {
            var lng = point.Longitude;
            var lat = point.Latitude;
            // A missing elevation becomes 0, so every point carries a Z value; for example, 10.5,
            // 59.9 with no elevation becomes (10.5, 59.9, 0).
            var z = point.Elevation ?? 0;

            return MapPointBuilder.CreateMapPoint(lng, lat, z, SpatialReference);
        }

        public static IGeometry GetEsriShape(this IPointCollection2 route) {

            // The route's points are converted one by one through the point overload, in their
            // stored order.
            var points = route.Points as IEnumerable<IGeoPoint>;

            return PolylineBuilder.CreatePolyline(
                points
                    .Select(pt => pt.GetEsriShape())
                    .OfType<IPoint>(),
                SpatialReference
                );
        }

        public static IGeometry GetEsriShape(this ISegmentCollection2 track) {

            // HasZ is set so the elevations (or the zero defaults) of the track points are kept in
            // the polyline.
            var builder = new PolylineBuilder(SpatialReference) {HasZ = true};

            // Each segment becomes a separate part of one polyline, so a track with three segments
            // yields a three-part polyline.
            foreach (var segment in track.Segments) {
                var points = segment.Points as IEnumerable<IGeoPoint>;

                builder.AddPart(
                    points
                        .Select(pt => pt.GetEsriShape())
                        .OfType<IPoint>()
                    );
            }

            return builder.ToGeometry();
        }

        #endregion
    }
}
