/*
 * Computes per-cell density weights for point and line features, either as a flat count or through
 * a chosen kernel function. The constructor fixes a search radius, an area and a distance type
 * from the geometry type and kernel choice. The base class gets candidate cells from the GetPixels
 * overloads, which take the cells of the circle (or swept circle) of that radius. CalculateValue
 * then weighs each cell by its centre's distance from the feature.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Density;

namespace IxdaVan
{
    internal sealed class KernelNeighborhood : BaseNeighborhood
    {
        private readonly double radius;
        private readonly double area;
        private readonly double radiusSquared;
        private readonly KernelFunctionType function;

        /// <summary>
        /// Area starts as radius squared and is multiplied by pi only for the Simple function; for
        /// radius 2 it stays 4 for a kernel but becomes about 12.566 for Simple.
        /// </summary>
        public KernelNeighborhood(KernelFunctionType function, esriGeometryType geometryType, double radius)
        {
            this.radius = radius;
            this.radiusSquared = radius * radius;
            this.area = this.radiusSquared;
            this.function = function;

            if (geometryType == esriGeometryType.esriGeometryPoint)
            {
                if (function == KernelFunctionType.Simple)
                {
                    this.area *= Math.PI;
                    this._type = TypeDistance.POINT_SIMPLE;
                    return;
                }
                this._type = TypeDistance.POINT_KERNEL;
                return;
            }

            if (geometryType == esriGeometryType.esriGeometryLine)
            {
                if (function == KernelFunctionType.Simple)
                {
                    this.area *= Math.PI;
                    this._type = TypeDistance.LINE_SIMPLE;
                    return;
                }
                this._type = TypeDistance.LINE_KERNEL;
                return;
            }

            // Geometry types other than point and line end here, and only this branch sets the
            // NONE_KERNEL and KERNEL types read by CalculateValue.
            if (function == KernelFunctionType.Simple)
            {
                this.area *= Math.PI;
                this._type = TypeDistance.NONE_KERNEL;
                return;
            }
            this._type = TypeDistance.KERNEL;
        }

        public override double Area
        {
            get { return this.area; }
        }

        /// <summary>
        /// Weighs a segment by the kernel of its mean distance from the pixel centre, divided by
        /// the radius, times its length inside the circle.
        /// </summary>
        private double CalculateLineKernel(double x, double y, double fromX, double fromY, double toX, double toY)
        {
            double startX, startY, endX, endY;
            NeighborhoodFactory.ClipSegmentToCircle(x, y, this.radius, fromX, fromY, toX, toY, out startX, out startY, out endX, out endY);

            double squaredLength = GeometryMath.SquaredDistance(startX, startY, endX, endY);
            // A zero-length clipped piece adds nothing, and returning early keeps squaredLength
            // out of the division below.
            if (squaredLength == 0d)
            {
                return 0d;
            }

            // Projects the pixel centre onto the clipped segment's line; offset is the
            // perpendicular distance and toStart and toEnd run along the line from the foot of
            // that perpendicular.
            double ratio = ((x - startX) * (endX - startX) + (y - startY) * (endY - startY)) / squaredLength;
            double projX = (endX - startX) * ratio + startX;
            double projY = (endY - startY) * ratio + startY;
            double offset = GeometryMath.Distance(x, y, projX, projY);
            double toStart = GeometryMath.Distance(startX, startY, projX, projY);
            double toEnd = GeometryMath.Distance(endX, endY, projX, projY);
            double length = Math.Sqrt(squaredLength);
            double offsetSquared = offset * offset;

            // The foot lies outside the segment, so the distance integral is the antiderivative
            // t/2*sqrt(t^2+d^2)+d^2/2*ln(t+sqrt(t^2+d^2)) at toEnd minus that at toStart.
            if (toStart > length || toEnd > length)
            {
                double integral = toEnd / 2d * Math.Sqrt(toEnd * toEnd + offsetSquared) + offsetSquared / 2d * Math.Log(toEnd + Math.Sqrt(toEnd * toEnd + offsetSquared))
                    - (toStart / 2d * Math.Sqrt(toStart * toStart + offsetSquared) + offsetSquared / 2d * Math.Log(toStart + Math.Sqrt(toStart * toStart + offsetSquared)));
                // Either branch makes 1 - value equal the integral's absolute value over length
                // times radius, since the integral is negative when toEnd is shorter.
                double value = toEnd < toStart
                    ? 1d + integral / length / this.radius
                    : 1d - integral / length / this.radius;
                return GeometryMath.EvaluateKernel(this.function, 1d - value) * length;
            }

            // The foot lies inside the segment, so the two halves are integrated from zero and
            // added; their two lower limits together give offsetSquared*ln(offset).
            return GeometryMath.EvaluateKernel(this.function,
                (toEnd / 2d * Math.Sqrt(toEnd * toEnd + offsetSquared) + offsetSquared / 2d * Math.Log(toEnd + Math.Sqrt(toEnd * toEnd + offsetSquared))
                 - offsetSquared * Math.Log(offset)
                 + toStart / 2d * Math.Sqrt(toStart * toStart + offsetSquared) + offsetSquared / 2d * Math.Log(toStart + Math.Sqrt(toStart * toStart + offsetSquared)))
                / length / this.radius) * length;
        }

        /// <summary>
        /// Gives the length of the segment inside the circle around the pixel centre, the weight
        /// used when no kernel applies.
        /// </summary>
        private double CalculateClippedLength(double x, double y, double fromX, double fromY, double toX, double toY)
        {
            double startX, startY, endX, endY;
            NeighborhoodFactory.ClipSegmentToCircle(x, y, this.radius, fromX, fromY, toX, toY, out startX, out startY, out endX, out endY);
            return GeometryMath.Distance(startX, startY, endX, endY);
        }

        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint point)
        {
            return GetPixelForCircle(point, this.radius);
        }

        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint fromPoint, WKSPoint toPoint)
        {
            return GetPixelForCircle(fromPoint, toPoint, this.radius);
        }

        /// <summary>
        /// Pixel centres use column Key and row Value, with rows going down from _yUpper: origin
        /// 100, cell 10 and column 2 give x = 125.
        /// </summary>
        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint point)
        {
            if (this._type == TypeDistance.KERNEL)
            {
                // Compares squared distances to skip a square root for cells outside the circle;
                // radius 10 and distance 6 give ratio 0.36 and kernel input 0.6.
                double ratio = GeometryMath.SquaredDistance(
                    _xOrigin + _cellSizeRaster * (pixel.Key + 0.5),
                    _yUpper - _cellSizeRaster * (pixel.Value + 0.5),
                    point.X, point.Y) / this.radiusSquared;
                if (ratio <= 1d)
                {
                    return Convert.ToSingle(GeometryMath.EvaluateKernel(this.function, Math.Sqrt(ratio)));
                }
                return 0f;
            }

            if (this._type == TypeDistance.NONE_KERNEL)
            {
                // The Simple function gives every cell handed to it the same weight of 1.
                return 1f;
            }

            return 0f;
        }

        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint fromPoint, WKSPoint toPoint)
        {
            double x = _xOrigin + _cellSizeRaster * (pixel.Key + 0.5);
            double y = _yUpper - _cellSizeRaster * (pixel.Value + 0.5);

            if (this._type == TypeDistance.NONE_KERNEL)
            {
                return Convert.ToSingle(CalculateClippedLength(x, y, fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y));
            }

            if (this._type == TypeDistance.KERNEL)
            {
                return Convert.ToSingle(CalculateLineKernel(x, y, fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y));
            }

            return 0f;
        }
    }
}
