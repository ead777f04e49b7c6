/*
 * Moves point features around their centroid and measures how much of a raster cell or a line
 * falls within a circular ring. The three layouts share the centroid and distance helpers of their
 * abstract base. Each one computes the centroid from the incoming locations first and then
 * overwrites the Location of every feature in enumeration order. The sequence is enumerated
 * several times, so it has to yield the same features on each pass. CircularNeighborhood plugs
 * into the density base class: candidate pixels come from the outer circle, and each pixel then
 * scores 1 or 0 for a point, or the length of a line that lies within the ring.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    /// <summary>
    /// Shared base for layouts that overwrite each feature's Location, with inputLimit used as the
    /// radius around the centroid.
    /// </summary>
    internal abstract class PointLayoutBase : IContourInterpolator
    {
        public abstract void Interpolate(System.Collections.Generic.IEnumerable<PointFeature> points, double inputLimit, double outputLimit);

        /// <summary>Gets centroid coordinates</summary>
        protected WKSPoint ComputeCentroid(System.Collections.Generic.IEnumerable<PointFeature> listHelperTable)
        {
            WKSPoint centroid = default(WKSPoint);
			// Arithmetic mean of the coordinates, for example (0,0) and (4,2) give (2,1); an empty
			// sequence gives 0.0/0, which is NaN.
			centroid.X = listHelperTable.Sum(pnt => pnt.Location.X) / listHelperTable.Count();
			centroid.Y = listHelperTable.Sum(pnt => pnt.Location.Y) / listHelperTable.Count();
            return centroid;
        }

        /// <summary>Gets the Euclidean distance between two points</summary>
        protected double ComputeDistance(WKSPoint a, WKSPoint b)
        {
            // Plain Pythagoras, for example (0,0) and (3,4) give 5.
            double systemExtent = Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
            return systemExtent;
        }		
    }

    /// <summary>Places the points at random inside a circle, keeping a minimum distance between them where possible</summary>
    class PoissonDiskLayout : PointLayoutBase
    {
        /// <summary>
        /// Seeded once per class from the tick count and shared by every call.
        /// </summary>
        private static System.Random rd = new System.Random(System.Environment.TickCount);

        public override void Interpolate(System.Collections.Generic.IEnumerable<PointFeature> points, double inputLimit, double outputLimit)
        {
            // Taken before any Location changes, so every point is placed around the original
            // mean.
            var centroid = ComputeCentroid(points);
            // Holds the positions accepted so far; it has one slot per feature, and later
            // candidates are checked against them.
            var found = new WKSPoint[points.Count()];
            var foundCount = 0;
            foreach (var item in points)
            {
                var candidate = default(WKSPoint);
                var attempt = 0;
                // Ten tries at most; if none keeps the spacing, the last candidate is still used
                // below.
                while (attempt++ < 10)
                {
                    // Drawing r² uniformly and taking its root spreads candidates evenly by area;
                    // with R = 10 and a draw of 0.25, r² = 25 and r = 5.
                    var radiusSquared = rd.NextDouble() * inputLimit * inputLimit;
                    var theta = rd.NextDouble() * 2.0 * Math.PI;
                    candidate.X = centroid.X + Math.Sqrt(radiusSquared) * Math.Cos(theta);
                    candidate.Y = centroid.Y + Math.Sqrt(radiusSquared) * Math.Sin(theta);
                    var n = 0;
                    // Stops at the first placed point closer than outputLimit, so n stays below
                    // foundCount on a conflict.
                    while (n < foundCount && ComputeDistance(candidate, found[n]) >= outputLimit)
                    {
                        n++;
                    }
                    if (n == foundCount)
                    {
                        break;
                    }
                }
                // Recorded even after ten failed tries, so later points also keep their distance
                // from it.
                found[foundCount++] = candidate;
                item.Location = candidate;
            }
        }
    }

    /// <summary>Places the points evenly on a circle around the centroid</summary>
    class CircleLayout : PointLayoutBase
    {

        public override void Interpolate(System.Collections.Generic.IEnumerable<PointFeature> points, double inputLimit, double outputLimit)
        {
            var centroid = ComputeCentroid(points);

            var count = points.Count();
            // The circle is split into equal steps; 4 points give π/2, so they sit at 0°, 90°,
            // 180° and 270° at radius inputLimit.
            var theta = 2.0 * Math.PI / count;
            var i = 0;
            foreach (var item in points)
            {
                item.Location = new WKSPoint()
                {
                    X = centroid.X + inputLimit * Math.Cos(theta * i),
                    Y = centroid.Y + inputLimit * Math.Sin(theta * i)
                };
                i++;
            }
        }
    }

    /// <summary>Gets the random calculation method</summary>
    class RingLayout : PointLayoutBase
    {
        private static System.Random rd = new System.Random(System.Environment.TickCount);

        public override void Interpolate(System.Collections.Generic.IEnumerable<PointFeature> listHelperTable, double inputLimit, double outputLimit)
        {
            var centroid = ComputeCentroid(listHelperTable);

            // The envelope of the current locations supplies the width and height used for the
            // scale factor.
            IEnvelopeGEN extent = new EnvelopeClass();
            var locations = listHelperTable.Select(pnt => pnt.Location).ToArray();
            extent.DefineFromWKSPoints(ref locations);
            // A 6 by 8 extent has a diagonal of 10, so exR = 5.
            var exR = Math.Sqrt(Math.Pow(extent.Width, 2) + Math.Pow(extent.Height, 2)) / 2;  // half of the extent diagonal

            // Zero only when width and height are both zero, that is when all locations coincide.
            if (exR != 0)
            {
                // Maps the half diagonal onto inputLimit; with exR = 5 and inputLimit = 10, r = 2,
                // and a point 3 units from the centroid moves to 6 units.
                var r = inputLimit / exR;
                var listFoundPoints = new System.Collections.Generic.List<WKSPoint>();
                foreach (var helperData in listHelperTable)
                {
                    var itemX = helperData.Location.X;
                    // WKSPoint is a struct, so Contains compares coordinates; only exact repeats
                    // of an original location count as found.
                    if (!listFoundPoints.Contains(helperData.Location))  // if the point was not found yet then scale it
                    {
                        // The original location is stored, not the scaled one, so later features
                        // are compared with unscaled positions.
                        listFoundPoints.Add(helperData.Location);
                        helperData.Location = new WKSPoint()
                        {
                            X = centroid.X + ((itemX - centroid.X) * r),
                            Y = centroid.Y + ((helperData.Location.Y - centroid.Y) * r)
                        };
                        continue;
                    }
                    // a repeated point is placed at random on the circle
                    var randomTheta = 2.0 * Math.PI * rd.NextDouble();
                    // Repeats would otherwise scale onto the same spot, so each one gets its own
                    // random angle on the circle of radius inputLimit.
                    helperData.Location = new WKSPoint()
                    {
                        X = centroid.X + (inputLimit * Math.Cos(randomTheta)),
                        Y = centroid.Y + (inputLimit * Math.Sin(randomTheta))
                    };
                    continue;
                }
            }
            else  // all points coincide --> spread them evenly on the circle
            {
                // Same even spread as CircleLayout, because scaling a zero extent would divide by
                // zero.
                var theta = 2.0 * Math.PI / listHelperTable.Count();
                var i = 0;
                foreach (var helperData in listHelperTable)
                {
                    helperData.Location = new WKSPoint()
                    {
                        X = centroid.X + (inputLimit * Math.Cos(theta * i)),
                        Y = centroid.Y + (inputLimit * Math.Sin(theta * i))
                    };
                    i++;
                }
            }
        }
    }
    /// <summary>Gets the circle neighborhood calculation method</summary>
    sealed class CircularNeighborhood : SoldeVik.IxdaVan.Tools.Density.BaseNeighborhood
    {
        private double _minRadius;
        private double _maxRadius;
        private double _minRadiusSquared;
        private double _maxRadiusSquared;
        public CircularNeighborhood(esriGeometryType searchShape, double innerRadius, double outerRadius)
        {
            _minRadius = innerRadius;
            _maxRadius = outerRadius;
            _minRadiusSquared = innerRadius * innerRadius;
            _maxRadiusSquared = outerRadius * outerRadius;
            // Area of the ring between the two circles; radii 1 and 2 give π·(4 − 1) = 3π.
            _area = System.Math.PI * (_maxRadiusSquared - _minRadiusSquared);
        }

        private double _area;
        public override double Area { get { return _area; } }

        /// <summary>Calculates the value of the neighborhood using the grid method to determine the input pixels</summary>
        protected override System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>> GetPixels(WKSPoint point)
        {
            // Candidate pixels are bounded by the outer circle; CalculateValue then drops those
            // inside the inner radius.
            return GetPixelForCircle(point, _maxRadius);
        }

        protected override System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>> GetPixels(WKSPoint fromPoint, WKSPoint toPoint)
        {
            return GetPixelForCircle(fromPoint, toPoint, _maxRadius);
        }

        protected override float CalculateValue(System.Collections.Generic.KeyValuePair<int, int> pixel, WKSPoint point)
        {
            // Key is the column and Value the row counted down from the top edge; with cell size
            // 10 and origin 0, pixel (2,3) has its centre at x = 25, y = _yUpper − 35.
            return IsInsideRange(_xOrigin + (_cellSizeRaster * (pixel.Key + 0.5)), _yUpper - _cellSizeRaster * (pixel.Value + 0.5), point.X, point.Y);
        }

        protected override float CalculateValue(System.Collections.Generic.KeyValuePair<int, int> pixel, WKSPoint fromPoint, WKSPoint toPoint)
        {
            return Convert.ToSingle(IsInsideRange(_xOrigin + (_cellSizeRaster * (pixel.Key + 0.5)), _yUpper - _cellSizeRaster * (pixel.Value + 0.5), fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y));
        }

		/// <summary>Tests whether a point lies within the ring between the inner and the outer radius.
		/// The squared distance is compared with the squared radii to avoid the square root.</summary>
		private float IsInsideRange(double sourceX, double sourceY, double queryX, double queryY)
        {
            // Both bounds are inclusive, and an inner radius of 0 turns the ring into a full disk.
            var distSquared = GeometryMath.SquaredDistance(sourceX, sourceY, queryX, queryY);
			if (distSquared >= _minRadiusSquared)
			{
				if (distSquared <= _maxRadiusSquared)
				{
					return 1;
				}
			}
            return 0;
        }

        /// <summary>Gets the length of the line part that lies within the ring</summary>
        private double IsInsideRange(double sourceX, double sourceY, double lineFromX, double lineFromY, double lineToX, double lineToY)
        {
            double outerFromX, outerFromY, outerToX, outerToY;
            // Clips the line to the outer circle; a zero length means the line never enters it.
            NeighborhoodFactory.ClipSegmentToCircle(sourceX, sourceY, _maxRadius, lineFromX, lineFromY, lineToX, lineToY, out outerFromX, out outerFromY, out outerToX, out outerToY);
            var outerLength = GeometryMath.Distance(outerFromX, outerFromY, outerToX, outerToY);
            if (outerLength == 0d)
            {
                return 0;
            }
            double innerFromX, innerFromY, innerToX, innerToY;
            NeighborhoodFactory.ClipSegmentToCircle(sourceX, sourceY, _minRadius, lineFromX, lineFromY, lineToX, lineToY, out innerFromX, out innerFromY, out innerToX, out innerToY);
            var innerLength = GeometryMath.Distance(innerFromX, innerFromY, innerToX, innerToY);
            // Equal lengths mean the whole clipped part lies inside the inner circle, which is
            // outside the ring.
            if (innerLength == outerLength)
            {
                return 0;
            }
            // The line misses the inner disk, so all of the outer chord counts.
            if (innerLength == 0d)
            {
                return outerLength;
            }
            double firstFromX, firstFromY, firstToX, firstToY, secondFromX, secondFromY, secondToX, secondToY;
            // For a vertical chord the X values are equal and cannot order the endpoints, so X and
            // Y are passed swapped; the lengths are unchanged because swapping the axes of both
            // endpoints keeps every distance.
            if (innerFromX == innerToX || outerFromX == outerToX)
            {
                // vertical lines are split along the y axis
                SplitOutsideInner(innerToY, innerToX, innerFromY, innerFromX, outerToY, outerToX, outerFromY, outerFromX, out firstFromX, out firstFromY, out firstToX, out firstToY, out secondFromX, out secondFromY, out secondToX, out secondToY);
            }
            else
            {
                SplitOutsideInner(innerToX, innerToY, innerFromX, innerFromY, outerToX, outerToY, outerFromX, outerFromY, out firstFromX, out firstFromY, out firstToX, out firstToY, out secondFromX, out secondFromY, out secondToX, out secondToY);
            }
            // Outer chord from x = −5 to 5 with inner chord −3 to 3 gives pieces 5→3 and −3→−5, so
            // 2 + 2 = 4, which is 10 − 6.
            return GeometryMath.Distance(firstFromX, firstFromY, firstToX, firstToY) + GeometryMath.Distance(secondFromX, secondFromY, secondToX, secondToY);
        }

        /// <summary>Gets the two parts of the outer segment that lie outside the inner segment, ordered along the first coordinate</summary>
        private void SplitOutsideInner(double innerAX, double innerAY, double innerBX, double innerBY, double outerAX, double outerAY, double outerBX, double outerBY,
            out double firstFromX, out double firstFromY, out double firstToX, out double firstToY,
            out double secondFromX, out double secondFromY, out double secondToX, out double secondToY)
        {
            // Along the first coordinate, the larger inner endpoint opens the first piece and the
            // smaller one closes the second; the outer endpoints are assigned the same way just
            // below.
            if (innerAX > innerBX)
            {
                firstFromX = innerAX;
                firstFromY = innerAY;
                secondToX = innerBX;
                secondToY = innerBY;
            }
            else
            {
                secondToX = innerAX;
                secondToY = innerAY;
                firstFromX = innerBX;
                firstFromY = innerBY;
            }
            if (outerAX > outerBX)
            {
                firstToX = outerAX;
                firstToY = outerAY;
                secondFromX = outerBX;
                secondFromY = outerBY;
            }
            else
            {
                secondFromX = outerAX;
                secondFromY = outerAY;
                firstToX = outerBX;
                firstToY = outerBY;
            }
            // Each piece is reordered so that its From has the larger first coordinate; only the
            // lengths are used by the caller.
            if (firstFromX < firstToX)
            {
                var tempX = firstToX;
                var tempY = firstToY;
                firstToX = firstFromX;
                firstToY = firstFromY;
                firstFromX = tempX;
                firstFromY = tempY;
            }
            if (secondFromX < secondToX)
            {
                var tempX = secondToX;
                var tempY = secondToY;
                secondToX = secondFromX;
                secondToY = secondFromY;
                secondFromX = tempX;
                secondFromY = tempY;
            }
            // If the first piece ends below the start of the second, those two endpoints are
            // exchanged.
            if (firstToX < secondFromX)
            {
                var tempX = secondFromX;
                var tempY = secondFromY;
                secondFromX = firstToX;
                secondFromY = firstToY;
                firstToX = tempX;
                firstToY = tempY;
            }
        }
    }
}
