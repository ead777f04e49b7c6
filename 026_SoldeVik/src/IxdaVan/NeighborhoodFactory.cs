/*
 * Creates the neighborhood shapes used for density and provides the circle clipping that the
 * ellipse line kernel relies on. The factory methods pass a geometry type that defaults to
 * esriGeometryNull, and each neighborhood class turns that type into its distance type.
 * ClipSegmentToCircle solves the segment–circle intersection as a quadratic in the segment
 * parameter. It returns the clipped end points through out parameters, and it collapses them to
 * the centre when no part of the segment lies inside.
 */
using System; 
using SoldeVik.IxdaVan.Core.Enums;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools.Density;

namespace IxdaVan
{
    internal static class NeighborhoodFactory
    {
        public static BaseNeighborhood CreateKernelCircle(KernelFunctionType kernelFunction, double radius, esriGeometryType geometryType = esriGeometryType.esriGeometryNull)
        {
            return new KernelNeighborhood(kernelFunction, geometryType, radius);
        }

        public static BaseNeighborhood CreateKernelEllipse(KernelFunctionType kernelFunction, double angle, double radiusX, double radiusY, esriGeometryType geometryType = esriGeometryType.esriGeometryNull)
        {
            return new EllipseNeighborhood(kernelFunction, geometryType, angle, radiusX, radiusY);
        }

        public static BaseNeighborhood CreateCircle(double firstRadius, double secondRadius, esriGeometryType geometryType = esriGeometryType.esriGeometryNull)
        {
            return new CircularNeighborhood(geometryType, firstRadius, secondRadius);
        }

        public static BaseNeighborhood CreateRectangle(double width, double height, esriGeometryType geometryType = esriGeometryType.esriGeometryNull)
        {
            return new RectangularNeighborhood(geometryType, width, height);
        }

        public static BaseNeighborhood CreateWedge(double radius, double startAngle, double endAngle, esriGeometryType geometryType = esriGeometryType.esriGeometryNull)
        {
            return new CircleNeighborhood(geometryType, radius, startAngle, endAngle);
        }


        /// <summary>
        /// Points are S + t·(E − S), with coordinates relative to the centre. Setting |P|² = r²
        /// gives t² + 2·halfLinear·t + constant = 0, whose roots are −halfLinear ±
        /// sqrt(discriminant), and firstRoot is the larger one.
        /// </summary>
        public static void ClipSegmentToCircle(double centerX, double centerY, double radius, double fromX, double fromY, double toX, double toY, out double clippedFromX, out double clippedFromY, out double clippedToX, out double clippedToY)
        {
            var squaredRadius = radius * radius;
            var fromInside = GeometryMath.SquaredDistance(centerX, centerY, fromX, fromY) <= squaredRadius;
            var toInside = GeometryMath.SquaredDistance(centerX, centerY, toX, toY) <= squaredRadius;

            // Segments lying fully inside the circle, and degenerate ones, are returned unchanged,
            // which also avoids dividing by a zero squaredLength.
            if ((fromInside && toInside) || (fromX == toX && fromY == toY))
            {
                clippedFromX = fromX;
                clippedFromY = fromY;
                clippedToX = toX;
                clippedToY = toY;
                return;
            }

            var startX = fromX - centerX;
            var startY = fromY - centerY;
            var endX = toX - centerX;
            var endY = toY - centerY;
            var squaredLength = GeometryMath.SquaredDistance(startX, startY, endX, endY);
            var halfLinear = (startX * (endX - startX) + startY * (endY - startY)) / squaredLength;
            var constant = (startX * startX + startY * startY - squaredRadius) / squaredLength;
            var discriminant = halfLinear * halfLinear - constant;

            // A line that misses the circle or only touches it returns a zero-length segment at
            // the centre.
            if (discriminant <= 0)
            {
                clippedFromX = centerX;
                clippedFromY = centerY;
                clippedToX = centerX;
                clippedToY = centerY;
                return;
            }

            var firstRoot = -halfLinear + Math.Sqrt(discriminant);
            var secondRoot = -halfLinear - Math.Sqrt(discriminant);

            // If exactly one end is inside, that end becomes the clipped start; when it is the
            // "to" end, the output runs opposite to the input.
            if (fromInside)
            {
                clippedFromX = fromX;
                clippedFromY = fromY;
            }
            else if (toInside)
            {
                clippedFromX = toX;
                clippedFromY = toY;
            }
            else
            {
                // Both ends are outside. Example: centre (0, 0), r = 1, segment (−2, 0) to (2, 0)
                // gives halfLinear = −0.5, constant = 0.1875 and roots 0.75 and 0.25, so the chord
                // runs from (1, 0) to (−1, 0).
                var firstX = (endX - startX) * firstRoot + startX;
                var firstY = (endY - startY) * firstRoot + startY;
                var secondX = (endX - startX) * secondRoot + startX;
                var secondY = (endY - startY) * secondRoot + startY;

                // If an intersection point falls beyond the segment's coordinate range, the chord
                // lies on the extended line rather than on the segment, so the result collapses to
                // the centre.
                if (IsOutside(firstX, startX, endX) || IsOutside(secondX, startX, endX) ||
                    IsOutside(firstY, startY, endY) || IsOutside(secondY, startY, endY))
                {
                    clippedFromX = centerX;
                    clippedFromY = centerY;
                    clippedToX = centerX;
                    clippedToY = centerY;
                    return;
                }

                clippedFromX = firstX + centerX;
                clippedFromY = firstY + centerY;
                clippedToX = secondX + centerX;
                clippedToY = secondY + centerY;
                return;
            }

            // With the start inside, the exit point is the root in [0, 1]; firstRoot is checked
            // first and secondRoot is the fallback.
            if (firstRoot >= 0 && firstRoot <= 1)
            {
                clippedToX = (endX - startX) * firstRoot + startX + centerX;
                clippedToY = (endY - startY) * firstRoot + startY + centerY;
                return;
            }

            // Neither root lies on the segment even though exactly one end is inside; this case
            // throws with both roots formatted into the message.
            if (secondRoot < 0 || secondRoot > 1)
            {
                throw new ArgumentException(string.Format(StringLookup.Decrypt("[HJLON#L{JH{Fŀęɏͩܩٓл손⦚", 61507), firstRoot, secondRoot));
            }

            clippedToX = (endX - startX) * secondRoot + startX + centerX;
            clippedToY = (endY - startY) * secondRoot + startY + centerY;
        }

        /// <summary>
        /// True only when value lies strictly beyond both start and end on the same side, that is,
        /// outside [min, max].
        /// </summary>
        private static bool IsOutside(double value, double start, double end)
        {
            return (value < end && value < start) || (value > end && value > start);
        }
    }
}
