/*
 * Builds a circular or wedge-shaped neighborhood for density rasters. The constructor turns the
 * start and end angles from degrees into radians and precomputes the wedge area. Pixel enumeration
 * is handed to base-class helpers, either around a point or along a segment. For a point, each
 * pixel center scores 1 if it lies within the radius and the angular range, and 0 otherwise;
 * segments are scored by GetValue.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools.Density;

namespace IxdaVan
{
    internal sealed partial class CircleNeighborhood : BaseNeighborhood
    {
        private readonly double _fromAngle, _toAngle, _radius, _area;

        public CircleNeighborhood(esriGeometryType type, double from, double to, double distance)
        {
            if (from > 360)
            {
                _fromAngle = from - Math.Truncate(from / 360) * 360;
            }
            else if (from < 0)
            {
                // Negative angles are shifted up by whole turns, e.g. -90 gives Truncate(-1.25) =
                // -1, so -90 + 360 = 270.
                _fromAngle = from - Math.Truncate(from / 360 - 1) * 360;
            }
            else
            {
                _fromAngle = from;
            }
            _fromAngle *= Math.PI / 180;
            if (to > 360)
            {
                _toAngle = to - Math.Truncate(to / 360) * 360;
            }
            else if (to < 0)
            {
                _toAngle = to - Math.Truncate(to / 360 - 1) * 360;
            }
            else
            {
                _toAngle = to;
            }
            _toAngle *= Math.PI / 180;
            _radius = distance;
            // When the end angle is not above the start, the wedge wraps past zero: from 270° to
            // 90° gives (π + (π/2 − 3π/2)/2)·r² = π/2·r², a half disc.
            _area = _toAngle > _fromAngle ? (_toAngle - _fromAngle) * _radius * _radius / 2 : (Math.PI + (_toAngle - _fromAngle) / 2) * _radius * _radius;
        }

        public override double Area
        {
            get { return _area; }
        }


        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint point)
        {
            return GetPixelForCircle(point, _radius);
        }

        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint fromPoint, WKSPoint toPoint)
        {
            return GetPixelForCircle(fromPoint, toPoint, _radius);
        }

        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint point)
        {
            // Pixel center: Key counts columns from the left origin, and Value counts rows down
            // from the upper edge.
            var x = _xOrigin + _cellSizeRaster * (pixel.Key + 0.5);
            var y = _yUpper - _cellSizeRaster * (pixel.Value + 0.5);
            if (_fromAngle == _toAngle) return 0;
            var distance = GeometryMath.Distance(point.X, point.Y, x, y);
            // The point's own location counts as inside before any angle test.
            if (distance == 0) return 1;
            if (distance > _radius) return 0;
            // The angle is taken from the pixel toward the point, then moved into [0, 2π) so it
            // can be compared with the stored radians.
            var currentAngle = Math.Atan2(point.Y - y, point.X - x);
            currentAngle = currentAngle < 0 ? currentAngle + 2 * Math.PI : currentAngle;
            // In a wrapped range, any angle at or past the start or at or before the end is
            // inside.
            if (_toAngle < _fromAngle)
            {
                if (currentAngle >= _fromAngle) return 1;
                if (currentAngle <= _toAngle) return 1;
            }
            else
            {
                if (currentAngle <= _toAngle && currentAngle >= _fromAngle) return 1;
            }
            return 0;
        }

        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint fromPoint, WKSPoint toPoint)
        {
            var x = _xOrigin + _cellSizeRaster * (pixel.Key + 0.5);
            var y = _yUpper - _cellSizeRaster * (pixel.Value + 0.5);
            return Convert.ToSingle(GetValue(x, y, fromPoint, toPoint));
        }
    }
}
