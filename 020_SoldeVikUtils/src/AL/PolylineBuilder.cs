/*
 * Builds ArcObjects polylines and paths from point sequences. An instance starts from an empty
 * polyline and appends one path for each AddPart call, in the builder's spatial reference. The
 * static helpers build one polyline or path directly. They return null for a null or empty
 * sequence, and otherwise take the spatial reference from the argument, or from the first point
 * when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Utils.AL
{
    public sealed class PolylineBuilder : MultipartBuilder<IPolyline>
    {
        public PolylineBuilder(ISpatialReference spatialReference = null)
            : base(null)
        {
            _geometry = new PolylineClass { SpatialReference = spatialReference };
        }

        public override void AddPart(IEnumerable<IPoint> points)
        {
            IPath path = CreatePath(points, _geometry.SpatialReference);
            ((IGeometryCollection)_geometry).AddGeometry(path, Type.Missing, Type.Missing);
        }

        public static IPolyline CreatePolyline(IEnumerable<IPoint> points, ISpatialReference spatialReference = null)
        {
            // points is enumerated up to three times here, so a lazily generated sequence is
            // produced again on each pass.
            if (points == null || !points.Any())
                return null;

            IPoint firstPnt = points.FirstOrDefault();

            // Z awareness is copied from the first point only, and all points become vertices of a
            // single part.
            PolylineClass result = new PolylineClass
            {
                SpatialReference = spatialReference ?? firstPnt.SpatialReference,
                ZAware = (firstPnt is IZAware) && ((IZAware)firstPnt).ZAware
            };

            foreach (var point in points)
                result.AddPoint(point, Type.Missing, Type.Missing);

            return result;
        }

        public static IPath CreatePath(IEnumerable<IPoint> points, ISpatialReference spatialReference = null)
        {
            if (points == null || !points.Any())
                return null;

            IPoint firstPnt = points.FirstOrDefault();

            PathClass result = new PathClass
            {
                SpatialReference = spatialReference ?? firstPnt.SpatialReference
            };

            foreach (var point in points)
                result.AddPoint(point, Type.Missing, Type.Missing);

            return result;
        }
    }
}
