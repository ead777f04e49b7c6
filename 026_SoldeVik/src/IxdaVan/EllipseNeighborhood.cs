/*
 * Builds an elliptical density neighborhood, possibly rotated, and computes each raster cell's
 * contribution from a point or a line segment. The constructor fixes the distance type, the
 * rotation and the radii. The base class enumerates candidate pixels through the GetPixels
 * overrides and asks CalculateValue for each one. Point values use a normalized elliptical
 * distance. Line values rotate and stretch the geometry so the ellipse becomes a circle of radius
 * _radiusX, then clip the segment to that circle.
 */
using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Density;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    /// <summary>
    /// Pixel centres come from the base-class fields _xOrigin, _yUpper and _cellSizeRaster. The
    /// column index grows to the east and the row index grows downward from _yUpper.
    /// </summary>
    internal sealed class EllipseNeighborhood : BaseNeighborhood
    {
        #region Instance fields

        /// <summary>
        /// Semi-axis along the rotated x direction; it is also the circle radius used after the y
        /// axis is stretched.
        /// </summary>
        private double _radiusX;
        private double _radiusY;
        /// <summary>
        /// Cosine and sine of the rotation; every rotation into the ellipse frame uses x' = x·cos +
        /// y·sin and y' = y·cos − x·sin.
        /// </summary>
        private double _cos;
        private double _sin;
        /// <summary>
        /// Half-width and half-height of the axis-aligned box around the rotated ellipse; with
        /// angle 0 they equal _radiusX and _radiusY.
        /// </summary>
        private double _halfExtentX;
        private double _halfExtentY;
        /// <summary>
        /// Rotation in radians, converted from the degrees passed to the constructor.
        /// </summary>
        private double _angle;
        private double _area;
        private readonly KernelFunctionType _kernelFunction;


        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Only QUARTIC selects a kernel distance type; every other kernel function selects the
        /// matching NONE variant.
        /// </summary>
        public EllipseNeighborhood(KernelFunctionType kernelFunction, esriGeometryType geometryType, double angle, double radiusX, double radiusY)
        {
            _kernelFunction = kernelFunction;

            // Points map to the MANHATTAN types, lines to the GEODESIC types, and any other
            // geometry type (including the factory default esriGeometryNull) to the plain types.
            switch (geometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                {
                    _type = kernelFunction == KernelFunctionType.QUARTIC ? TypeDistance.MANHATTAN_KERNEL : TypeDistance.MANHATTAN_NONE_KERNEL;
                    break;
                }

                case esriGeometryType.esriGeometryLine:
                {
                    _type = kernelFunction == KernelFunctionType.QUARTIC ? TypeDistance.GEODESIC_KERNEL : TypeDistance.GEODESIC_NONE_KERNEL;
                    break;
                }

                default:
                {
                    _type = kernelFunction == KernelFunctionType.QUARTIC ? TypeDistance.KERNEL : TypeDistance.NONE_KERNEL;
                    break;
                }
            }

            _angle = angle * Math.PI / 180.0;
            _cos = Math.Cos(_angle);
            _sin = Math.Sin(_angle);
            _radiusX = radiusX;
            _radiusY = radiusY;
            // Ellipse area π·rx·ry; for rx = 4 and ry = 2 this is about 25.13.
            _area = Math.PI * _radiusX * _radiusY;
            _halfExtentX = Math.Sqrt(GeometryMath.Square(_radiusX * _cos) + GeometryMath.Square(_radiusY * _sin));
            _halfExtentY = Math.Sqrt(GeometryMath.Square(_radiusX * _sin) + GeometryMath.Square(_radiusY * _cos));
        }


        #endregion

        #region Public properties

        public override double Area
        {
            get
            {
                return this._area;
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Candidate pixels are taken from a circle of radius _radiusX, not from the ellipse
        /// bounds.
        /// </summary>
        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint point)
        {
            return this.GetPixelForCircle(point, this._radiusX);
        }

        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint fromPoint, WKSPoint toPoint)
        {
            return this.GetPixelForCircle(fromPoint, toPoint, this._radiusX);
        }

        /// <summary>
        /// Only KERNEL and NONE_KERNEL produce a value; any other distance type yields 0 for every
        /// pixel.
        /// </summary>
        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint point)
        {
            var type = this._type;

            if (type == TypeDistance.KERNEL)
            {
                // Cell centre: column 2 with cell size 10 and origin 0 gives x = 25, and row 0
                // gives y = _yUpper − 5.
                return System.Convert.ToSingle(this.GetPointKernelValue(
                    this._xOrigin + this._cellSizeRaster * (pixel.Key + 0.5),
                    this._yUpper - this._cellSizeRaster * (pixel.Value + 0.5), point));
            }

            if (type == TypeDistance.NONE_KERNEL)
            {
                return System.Convert.ToSingle(this.GetPointIndicator(
                    this._xOrigin + this._cellSizeRaster * (pixel.Key + 0.5),
                    this._yUpper - this._cellSizeRaster * (pixel.Value + 0.5), point));
            }

            return 0;
        }

        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint fromPoint, WKSPoint toPoint)
        {
            var type = this._type;

            if (type == TypeDistance.KERNEL)
            {
                return System.Convert.ToSingle(this.GetLineKernelValue(
                    this._xOrigin + this._cellSizeRaster * (pixel.Key + 0.5),
                    this._yUpper - this._cellSizeRaster * (pixel.Value + 0.5), fromPoint, toPoint));
            }

            if (type == TypeDistance.NONE_KERNEL)
            {
                return System.Convert.ToSingle(this.GetLineLengthInside(
                    this._xOrigin + this._cellSizeRaster * (pixel.Key + 0.5),
                    this._yUpper - this._cellSizeRaster * (pixel.Value + 0.5), fromPoint, toPoint));
            }

            return 0;
        }

        /// <summary>
        /// Integrates (_radiusX − distance to the pixel) along the clipped segment, in the rotated
        /// and stretched frame where the ellipse is a circle of radius _radiusX.
        /// </summary>
        private double GetLineKernelValue(double x, double y, WKSPoint fromPoint, WKSPoint toPoint)
        {
            double pointX, pointY, startX, startY, endX, endY;
            this.TransformAndClipSegment(x, y, fromPoint, toPoint, out pointX, out pointY, out startX, out startY, out endX, out endY);

            var squaredLength = GeometryMath.Square(endX - startX) + GeometryMath.Square(endY - startY);

            // A segment clipped to zero length, or one that misses the circle, contributes
            // nothing.
            if (squaredLength == 0)
            {
                return 0;
            }

            // ratio is the projection parameter of the pixel onto the segment's line, so (footX,
            // footY) is the perpendicular foot.
            var ratio = ((pointX - startX) * (endX - startX) + (pointY - startY) * (endY - startY)) / squaredLength;
            var footX = (endX - startX) * ratio + startX;
            var footY = (endY - startY) * ratio + startY;
            var distance = GeometryMath.Distance(pointX, pointY, footX, footY);
            var startDistance = GeometryMath.Distance(startX, startY, footX, footY);
            var endDistance = GeometryMath.Distance(endX, endY, footX, footY);
            var length = Math.Sqrt(squaredLength);
            var squaredDistance = distance * distance;

            // If either end is farther from the foot than the segment is long, the foot lies
            // outside the segment and both ends sit on the same side of it. The distance integral
            // is then the difference of the two antiderivatives, and its sign is set by which end
            // is nearer.
            if (startDistance > length || endDistance > length)
            {
                var integral = IntegrateProfile(endDistance, squaredDistance) - IntegrateProfile(startDistance, squaredDistance);

                if (endDistance < startDistance)
                {
                    return length * this._radiusX + integral;
                }

                return length * this._radiusX - integral;
            }

            // When the foot lies inside the segment, the two halves are summed. Each
            // IntegrateProfile at 0 equals d²/2·ln d, so subtracting d²·ln d once removes both
            // lower bounds.
            return length * this._radiusX - (IntegrateProfile(endDistance, squaredDistance) - squaredDistance * Math.Log(distance) + IntegrateProfile(startDistance, squaredDistance));
        }

        /// <summary>
        /// Antiderivative of sqrt(a² + d²) with respect to a, where a is the distance along the
        /// line from the foot and d² is the squared perpendicular distance.
        /// </summary>
        private static double IntegrateProfile(double along, double squaredDistance)
        {
            var root = Math.Sqrt(along * along + squaredDistance);
            return along / 2 * root + squaredDistance / 2 * Math.Log(along + root);
        }

        /// <summary>
        /// The kernel receives a normalized distance in [0, 1]; pixels outside the ellipse get 0.
        /// </summary>
        private double GetPointKernelValue(double x, double y, WKSPoint point)
        {
            var distance = this.GetNormalizedDistance(point.X, point.Y, x, y);

            if (distance <= 1)
            {
                return GeometryMath.EvaluateKernel(this._kernelFunction, distance);
            }

            return 0;
        }

        /// <summary>
        /// Returns the true length of the segment part inside the ellipse around the pixel, because
        /// ClipSegment undoes the stretch and rotation keeps lengths.
        /// </summary>
        private double GetLineLengthInside(double x, double y, WKSPoint fromPoint, WKSPoint toPoint)
        {
            double pointX, pointY, startX, startY, endX, endY;
            this.ClipSegment(x, y, fromPoint, toPoint, out pointX, out pointY, out startX, out startY, out endX, out endY);

            return GeometryMath.Distance(startX, startY, endX, endY);
        }

        /// <summary>
        /// Binary membership: 1 when the pixel centre lies inside or on the ellipse around the
        /// point, otherwise 0.
        /// </summary>
        private float GetPointIndicator(double x, double y, WKSPoint point)
        {
            if (this.GetNormalizedDistance(point.X, point.Y, x, y) <= 1)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Only y was stretched, so dividing the y outputs by scale restores the rotated,
        /// unstretched frame.
        /// </summary>
        private void ClipSegment(double x, double y, WKSPoint fromPoint, WKSPoint toPoint, out double pointX, out double pointY, out double startX, out double startY, out double endX, out double endY)
        {
            var scale = this.TransformAndClipSegment(x, y, fromPoint, toPoint, out pointX, out pointY, out startX, out startY, out endX, out endY);

            pointY = pointY / scale;
            startY = startY / scale;
            endY = endY / scale;
        }

        /// <summary>
        /// Rotates the pixel centre and both segment ends into the ellipse frame and multiplies y
        /// by rx/ry. For rx = 4 and ry = 2 the scale is 2, so a y offset of 2 (the minor semi-axis)
        /// becomes 4, which equals the circle radius.
        /// </summary>
        private double TransformAndClipSegment(double x, double y, WKSPoint fromPoint, WKSPoint toPoint, out double pointX, out double pointY, out double startX, out double startY, out double endX, out double endY)
        {
            pointX = x * this._cos + y * this._sin;
            pointY = y * this._cos - x * this._sin;

            var fromX = fromPoint.X * this._cos + fromPoint.Y * this._sin;
            var fromY = fromPoint.Y * this._cos - fromPoint.X * this._sin;
            var toX = toPoint.X * this._cos + toPoint.Y * this._sin;
            var toY = toPoint.Y * this._cos - toPoint.X * this._sin;
            var scale = this._radiusX / this._radiusY;

            pointY = pointY * scale;

            // The circle is centred on the transformed pixel, so the segment is clipped to the
            // pixel's elliptical neighborhood.
            NeighborhoodFactory.ClipSegmentToCircle(pointX, pointY, this._radiusX, fromX, fromY * scale, toX, toY * scale, out startX, out startY, out endX, out endY);

            return scale;
        }

        /// <summary>
        /// Equals sqrt((dx/rx)² + (dy/ry)²) in the rotated frame; a value of 1 or less means
        /// inside. With rx = 4 and ry = 2, an offset of (0, 2) gives sqrt(0 + 8²)/8 = 1, which lies
        /// on the boundary.
        /// </summary>
        private double GetNormalizedDistance(double firstX, double firstY, double secondX, double secondY)
        {
            var h = secondX * this._cos + secondY * this._sin;
            double e;
            var f = secondY * this._cos - secondX * this._sin;
            e = h;
            var i = firstX * this._cos + firstY * this._sin;
            var g = firstY * this._cos - firstX * this._sin;
            return GeometryMath.Distance(i * this._radiusY, g * this._radiusX, e * this._radiusY, f * this._radiusX) / (this._radiusY * this._radiusX);
        }


        #endregion
    }
}
