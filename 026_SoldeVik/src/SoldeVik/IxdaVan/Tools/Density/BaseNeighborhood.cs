/*
 * Accumulates weighted neighborhood values for points and straight segments into a float grid
 * supplied by the caller. FillRaster converts the geometry to WKSPoint coordinates, asks the
 * overridable GetPixels for the cells to visit and CalculateValue for each cell's value, then adds
 * value times weight into that cell. The GetPixelForCircle helpers list the cells covering a
 * circle or a capsule around a segment, using the Min/Max row and column helpers to turn
 * coordinate extents into clamped cell indices. Cells are (column, row) pairs, with column 0 at
 * the origin's x and row 0 at the top edge, so Origin, CellSizeRaster and Raster together decide
 * where geometry lands.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.Density
{
    public abstract class BaseNeighborhood
    {
        /// <summary>
        /// Lower-left corner of the grid in map units; column centres lie at _xOrigin + (j + 0.5) *
        /// cell size.
        /// </summary>
        protected double _xOrigin;
        protected double _yOrigin;
        /// <summary>
        /// Top edge of the grid, kept equal to _yOrigin + RasterHeight * _cellSizeRaster; row
        /// centres lie at _yUpper - (j + 0.5) * cell size.
        /// </summary>
        protected double _yUpper;
        protected double _cellSizeRaster;

        /// <summary>
        /// First dimension is the column (x) and second the row counted down from the top; the
        /// array is the caller's own, so values added here show through the caller's reference.
        /// </summary>
        private float[,] _raster;
        private int _rasterWidth;
        private int _rasterHeight;

        public abstract double Area { get; }

        protected TypeDistance _type = TypeDistance.NONE_KERNEL;

        protected enum TypeDistance
        {
            UNKNOWN = 0,
            KERNEL,
            NONE_KERNEL,
            POINT_SIMPLE = 5,
            POINT_KERNEL = 6,
            LINE_SIMPLE = 9,
            LINE_KERNEL = 10
        }

        protected BaseNeighborhood() { }

        /// <summary>
        /// Each visited cell gets CalculateValue times weight added, so overlapping calls
        /// accumulate. An index outside the grid throws from the array access.
        /// </summary>
        public void FillRaster(IPoint point, float weight)
        {
            var wksPoint = GeometryMath.ToWksPoint(point);

            foreach (var pixel in GetPixels(wksPoint))
            {
                var value = CalculateValue(pixel, wksPoint);
                AddValueToPixel(pixel.Key, pixel.Value, value*weight);
            }
        }

        public void FillRaster(ILine line, float weight)
        {
            // One PointClass is reused for both endpoints, and SetEmpty clears it between the two
            // queries; only the endpoints are passed on.
            IPoint point = new PointClass();
            line.QueryFromPoint(point);
            WKSPoint fromWKSPoint = GeometryMath.ToWksPoint(point);

            point.SetEmpty();
            line.QueryToPoint(point);
            WKSPoint toWKSPoint = GeometryMath.ToWksPoint(point);

            foreach (var pixel in GetPixels(fromWKSPoint, toWKSPoint))
            {
                var value = CalculateValue(pixel, fromWKSPoint, toWKSPoint);
                AddValueToPixel(pixel.Key, pixel.Value, value * weight);
            }
        }

        /// <summary>
        /// Subclasses must override this for FillRaster to run, because foreach over the null
        /// returned here throws.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint point)
        {
            return null;
        }

        protected virtual IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint fromPoint, WKSPoint toPoint)
        {
            return null;
        }

        /// <summary>
        /// Receives a cell from GetPixels together with the source geometry; overrides decide the
        /// value, and the base gives 0.
        /// </summary>
        protected virtual float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint point)
        {
            return 0;
        }

        protected virtual float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint fromPoint, WKSPoint toPoint)
        {
            return 0;
        }

        /// <summary>
        /// x is the column index (first dimension) and y the row index from the top.
        /// </summary>
        protected void AddValueToPixel(int x, int y, float value)
        {
            _raster[x, y] += value;
        }

        protected int RasterWidth
        {
            get { return _rasterWidth; }
            private set { _rasterWidth = value; }
        }

        protected int RasterHeight
        {
            get { return _rasterHeight; }
            private set { _rasterHeight = value; }
        }

        /// <summary>
        /// Setting the cell size recomputes the top edge, as the Raster and Origin setters do, so
        /// the three can be assigned in any order. Example: origin y 100, 50 rows, cell 2 gives
        /// _yUpper 200.
        /// </summary>
        public virtual double CellSizeRaster
        {
            set
            {
                _cellSizeRaster = value;
                _yUpper = _yOrigin + RasterHeight*_cellSizeRaster;
            }
            get
            {
                return _cellSizeRaster;
            }
        }

        public float[,] Raster
        {
            get { return _raster; }
            set
            {
                // Width and height come from the array's two dimensions. Until a raster is set,
                // RasterHeight is 0 and _yUpper equals _yOrigin.
                if (value == null)
                    throw new ArgumentNullException("raster");
                _raster = value;
                RasterWidth = _raster.GetLength(0);
                RasterHeight = _raster.GetLength(1);

                _yUpper = _yOrigin + RasterHeight*_cellSizeRaster;
            }
        }

        /// <summary>
        /// Write-only: it stores the lower-left corner and refreshes _yUpper.
        /// </summary>
        public virtual WKSPoint Origin
        {
            set
            {
                _xOrigin = value.X;
                _yOrigin = value.Y;

                _yUpper = _yOrigin + RasterHeight*_cellSizeRaster;
            }
        }

        /// <summary>
        /// Yields the cells covering the capsule made of a band of half-width radius along the
        /// segment plus round caps at both ends. A segment steeper than 45 degrees is scanned
        /// column by column and a flatter one row by row. In each column or row, the span is
        /// bounded by an end circle near the ends and by the straight sides between them.
        /// </summary>
        protected IEnumerable<KeyValuePair<int, int>> GetPixelForCircle(WKSPoint fromPoint, WKSPoint toPoint, double radius)
        {
            //Граничные точки
            var pointStart = fromPoint;
            var pointEnd = toPoint;

            // Segment length, used to scale the radius onto the axes below.
            double pos_kr = GeometryMath.Distance(pointStart.X, pointStart.Y, pointEnd.X, pointEnd.Y);

            // Equal endpoints would make the length zero, so a plain circle is produced instead.
            if (pointStart.X == pointEnd.X && pointStart.Y == pointEnd.Y)
            {
                foreach (var pixel in GetPixelForCircle(pointStart, radius))
                    yield return pixel;
                yield break;
            }

            double dx, dy, interRadius, cordy;
            double yykr;
            // Steep branch: (dx, dy) becomes the left endpoint and (interRadius, cordy) the right
            // one, whatever the input order.
            if (Math.Abs(pointStart.X - pointEnd.X) < Math.Abs(pointStart.Y - pointEnd.Y))
            {
                if (pointStart.X < pointEnd.X)
                {
                    dx = pointStart.X;
                    dy = pointStart.Y;
                    interRadius = pointEnd.X;
                    cordy = pointEnd.Y;
                }
                else
                {
                    interRadius = pointStart.X;
                    cordy = pointStart.Y;
                    dx = pointEnd.X;
                    dy = pointEnd.Y;
                }
                // yykr = radius·|Δy|/length is the x distance from an endpoint to where the
                // straight sides meet the end circle. dhhh = radius·length/|Δx| is the vertical
                // distance from the centre line to each side within a column. Example: (0,0) to
                // (3,4) with radius 5 gives yykr 4 and dhhh 25/3. A vertical segment makes yykr
                // equal the radius and takes the pos_kr branch, which avoids dividing by zero.
                yykr = Math.Abs(cordy - dy) * radius / pos_kr;
                double dhhh;
                dhhh = yykr >= radius
                    ? pos_kr
                    : radius * radius / Math.Sqrt(radius * radius - yykr * yykr);
                // Slope Δy/Δx of the centre line; 0 when Δx is 0.
                double k = interRadius - dx != 0
                    ? (cordy - dy) / (interRadius - dx)
                    : 0;
                // Columns run from radius left of the left end to radius right of the right end. i
                // starts one cell early and is advanced at the top of the loop, so it holds the
                // current column's centre x.
                int minP = GetMinColumn(dx, 0, radius);
                int maxP = GetMaxColumn(interRadius, 0, radius);
                double i = _xOrigin + (minP - 0.5) * _cellSizeRaster;
                for (int column = minP; column < maxP + 1; column++)
                {
                    i += _cellSizeRaster;
                    int minD, maxD;
                    // Near the left end, the left circle bounds one side. The other side comes
                    // from the left circle beyond dx - yykr, from the right circle where a short
                    // segment's caps overlap, or otherwise from a straight side. A rising segment
                    // (dy < cordy) picks its top this way; a falling or level one picks its
                    // bottom.
                    if (i < dx + yykr)
                    {
                        double leftBorder = Math.Abs(i - dx);
                        if (dy < cordy)
                        {
                            if (i < dx - yykr)
                                minD = GetMinRow(dy, leftBorder, radius);
                            else if (i > interRadius - yykr)
                                minD = GetMinRow(cordy, Math.Abs(interRadius - i), radius);
                            else
                                minD = GetMinRow(dy + (i - dx) * k + dhhh, radius, radius);

                            maxD = GetMaxRow(dy, leftBorder, radius);
                        }
                        else
                        {
                            if (i < dx - yykr)
                                maxD = GetMaxRow(dy, leftBorder, radius);
                            else if (i > interRadius - yykr)
                                maxD = GetMaxRow(cordy, Math.Abs(interRadius - i), radius);
                            else
                                maxD = GetMaxRow(dy + (i - dx) * k - dhhh, radius, radius);
                            minD = GetMinRow(dy, leftBorder, radius);
                        }
                    }
                    else if (i > interRadius - yykr)
                    {
                        // Mirror of the left-end case, using the right circle and the horizontal
                        // distance to the right endpoint.
                        double rightBorder = Math.Abs(i - interRadius);
                        if (dy < cordy)
                        {
                            if (i > interRadius + yykr)
                                maxD = GetMaxRow(cordy, rightBorder, radius);
                            else
                                maxD = GetMaxRow(cordy + (i - interRadius) * k - dhhh, radius, radius);
                            minD = GetMinRow(cordy, rightBorder, radius);
                        }
                        else
                        {
                            if (i > interRadius + yykr)
                                minD = GetMinRow(cordy, rightBorder, radius);
                            else
                                minD = GetMinRow(cordy + (i - interRadius) * k + dhhh, radius, radius);
                            maxD = GetMaxRow(cordy, rightBorder, radius);
                        }
                    }
                    else
                    {
                        // Middle columns are bounded only by the two sides, ±dhhh around the
                        // centre line. Passing radius as the offset makes GetMinRow/GetMaxRow use
                        // that y unchanged.
                        minD = GetMinRow(dy + (i - dx) * k + dhhh, radius, radius);
                        maxD = GetMaxRow(dy + (i - dx) * k - dhhh, radius, radius);
                    }
                    // No cells are emitted when clamping leaves minD greater than maxD.
                    for (int j = minD; j < maxD + 1; j++)
                    {
                        yield return new KeyValuePair<int, int>(column, j);
                    }
                }
            }
            else
            {

                // Flat branch: the roles of x and y swap, with (dx, dy) as the upper endpoint and
                // (interRadius, cordy) as the lower one.
                if (pointStart.Y > pointEnd.Y)
                {
                    dx = pointStart.X;
                    dy = pointStart.Y;
                    interRadius = pointEnd.X;
                    cordy = pointEnd.Y;
                }
                else
                {
                    interRadius = pointStart.X;
                    cordy = pointStart.Y;
                    dx = pointEnd.X;
                    dy = pointEnd.Y;
                }

                // yykr is the y distance from an endpoint to the tangent points, and helpidod =
                // radius·length/|Δy| is the half-width of the band along a row. A horizontal
                // segment takes the pos_kr branch.
                yykr = Math.Abs(dx - interRadius) * radius / pos_kr;
                double helpidod;
                helpidod = yykr >= radius
                    ? pos_kr
                    : radius * radius / Math.Sqrt(radius * radius - yykr * yykr);
                // Change in x per unit of descent from the upper endpoint to the lower one; 0 for
                // a horizontal segment.
                double k = dy - cordy != 0
                    ? (interRadius - dx) / (dy - cordy)
                    : 0;
                int minP = GetMinRow(dy, 0, radius);
                int maxP = GetMaxRow(cordy, 0, radius);
                // Rows are counted downward from _yUpper, so i starts one cell early and decreases
                // to each row's centre y.
                double i = _yUpper - (minP - 0.5) * _cellSizeRaster;
                for (int row = minP; row < maxP + 1; row++)
                {
                    i -= _cellSizeRaster;
                    int minD, maxD;
                    // Rows near the upper end are bounded by the upper circle, rows near the lower
                    // end by the lower circle, and the rest by the sides at ±helpidod.
                    if (i > dy - yykr)
                    {
                        var upBorder = Math.Abs(i - dy);
                        if (dx < interRadius)
                        {
                            if (i > dy + yykr)
                                maxD = GetMaxColumn(dx, upBorder, radius);
                            else if (i < cordy + yykr)
                                maxD = GetMaxColumn(interRadius, Math.Abs(cordy - i), radius);
                            else
                                maxD = GetMaxColumn(dx + (dy - i) * k + helpidod, radius, radius);

                            minD = GetMinColumn(dx, upBorder, radius);
                        }
                        else
                        {
                            if (i > dy + yykr)
                                minD = GetMinColumn(dx, upBorder, radius);
                            else if (i < cordy + yykr)
                                minD = GetMinColumn(interRadius, Math.Abs(cordy - i), radius);
                            else
                                minD = GetMinColumn(dx + (dy - i) * k - helpidod, radius, radius);
                            maxD = GetMaxColumn(dx, upBorder, radius);
                        }
                    }
                    else if (i < cordy + yykr)
                    {
                        var downBorder = Math.Abs(i - cordy);
                        if (dx < interRadius)
                        {
                            if (i < cordy - yykr)
                                minD = GetMinColumn(interRadius, downBorder, radius);
                            else
                                minD = GetMinColumn(interRadius + (cordy - i) * k - helpidod, radius, radius);
                            maxD = GetMaxColumn(interRadius, downBorder, radius);
                        }
                        else
                        {
                            if (i < cordy - yykr)
                                maxD = GetMaxColumn(interRadius, downBorder, radius);
                            else
                                maxD = GetMaxColumn(interRadius + (cordy - i) * k + helpidod, radius, radius);
                            minD = GetMinColumn(interRadius, downBorder, radius);
                        }
                    }
                    else
                    {
                        minD = GetMinColumn(dx + (dy - i) * k - helpidod, radius, radius);
                        maxD = GetMaxColumn(dx + (dy - i) * k + helpidod, radius, radius);
                    }
                    for (int j = minD; j < maxD + 1; j++)
                    {
                        // Pairs keep the (column, row) order used by the column scan.
                        yield return new KeyValuePair<int, int>(j, row);
                    }
                }
            }
        }

        /// <summary>
        /// The left extent is the full radius at offset 0, cord itself at offset ≥ radius, and
        /// otherwise the chord half-width at that vertical offset. Returns the first column whose
        /// centre is at or right of it, clamped to the grid. Example: origin 0, cell 1, extent 2.3
        /// gives column 2 (centre 2.5); extent 2.7 gives column 3.
        /// </summary>
        private int GetMinColumn(double cord, double offset, double radius)
        {
            double ppodr;
            if (offset == 0)
                ppodr = cord - radius;
            else if (offset >= radius)
                ppodr = cord;
            else
                ppodr = cord - Math.Sqrt(radius * radius - offset * offset);

            int j = 0;
            if (_xOrigin < ppodr)
            {
                j = (int)((ppodr - _xOrigin) / _cellSizeRaster);
                if (_xOrigin + (j + 0.5) * _cellSizeRaster < ppodr)
                    j++;
            }
            if (j < RasterWidth)
                return j;
            return RasterWidth - 1;
        }

        /// <summary>
        /// Top extent, turned into the first row from the top whose centre is at or below it: 0 if
        /// the extent lies above the grid, and at most RasterHeight - 1. Example: _yUpper 10, cell
        /// 1, extent 7.3 gives row 3 (centre 6.5).
        /// </summary>
        private int GetMinRow(double cord, double offset, double radius)
        {
            double ppodr;
            if (offset == 0)
                ppodr = cord + radius;
            else if (offset >= radius)
                ppodr = cord;
            else
                ppodr = cord + Math.Sqrt(radius * radius - offset * offset);

            int j = 0;
            if (_yUpper > ppodr)
            {
                j = (int)((_yUpper - ppodr) / _cellSizeRaster);
                if (_yUpper - (j + 0.5) * _cellSizeRaster > ppodr)
                    j++;
            }
            if (j < RasterHeight)
                return j;
            return RasterHeight - 1;
        }

        /// <summary>
        /// Right extent, turned into the last column whose centre is at or left of it: RasterWidth
        /// - 1 past the right edge, never below 0. Example: extent 2.3 gives column 1 (centre 1.5).
        /// </summary>
        private int GetMaxColumn(double cord, double offset, double radius)
        {
            double ppodr;
            if (offset == 0)
                ppodr = cord + radius;
            else if (offset >= radius)
                ppodr = cord;
            else
                ppodr = cord + Math.Sqrt(radius * radius - offset * offset);

            int j;
            if (_xOrigin + _cellSizeRaster * RasterWidth >= ppodr)
            {
                j = (int)((ppodr - _xOrigin) / _cellSizeRaster);
                if (_xOrigin + (j + 0.5) * _cellSizeRaster > ppodr)
                    j--;
            }
            else
                j = RasterWidth - 1;
            if (j >= 0)
                return j;
            return 0;
        }

        /// <summary>
        /// Bottom extent, turned into the last row whose centre is at or above it: RasterHeight - 1
        /// at or below the origin, never below 0.
        /// </summary>
        private int GetMaxRow(double cord, double offset, double radius)
        {
            double ppodr;
            if (offset == 0)
                ppodr = cord - radius;
            else if (offset >= radius)
                ppodr = cord;
            else
                ppodr = cord - Math.Sqrt(radius * radius - offset * offset);

            int j = RasterHeight - 1;
            if (ppodr > _yOrigin)
            {
                j = (int)((_yUpper - ppodr) / _cellSizeRaster);
                if (_yUpper - (j + 0.5) * _cellSizeRaster < ppodr)
                    j--;
            }
            if (j >= 0)
                return j;
            return 0;
        }

        /// <summary>
        /// Гененртор пикселей для круга.
        /// </summary>
        /// <param name="point">Центр круга</param>
        /// <param name="radius">Радиус круга</param>
        protected IEnumerable<KeyValuePair<int, int>> GetPixelForCircle(WKSPoint point, double radius)
        {
            double centrX = point.X;
            double centrY = point.Y;
            int minP = GetMinColumn(centrX, 0, radius);
            int maxP = GetMaxColumn(centrX, 0, radius);
            // Signed x distance from the circle centre to the current column centre; it starts one
            // cell early and is advanced in the loop. The row helpers only square it, so columns
            // left of the centre get the same chord. Example: origin 0, cell 1, centre (5,5),
            // radius 2 gives columns 3 to 6 and a first offset of -1.5.
            double helpid = _xOrigin - centrX + (minP - 0.5) * _cellSizeRaster;
            for (int i = minP; i < maxP + 1; i++)
            {
                helpid += _cellSizeRaster;
                int minD = GetMinRow(centrY, helpid, radius);
                int maxD = GetMaxRow(centrY, helpid, radius);
                for (int j = minD; j < maxD + 1; j++)
                {
                    yield return new KeyValuePair<int, int>(i, j);
                }
            }
        }
    }
}
