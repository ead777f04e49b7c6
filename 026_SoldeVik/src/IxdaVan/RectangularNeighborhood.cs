/*
 * Models a rectangular neighborhood for a raster density tool: for a point or a line segment it
 * lists the grid cells that the rectangle can touch, then scores each cell. Cells are (column,
 * row) pairs, with columns counted rightwards from _xOrigin and rows counted downwards from
 * _yUpper, both in steps of _cellSizeRaster. The four GetFirst/GetLast helpers turn a coordinate
 * into the clamped index range of cell centers under a rectangle centered on it, and both
 * GetPixels overloads are built from them. For a point, a cell scores 1 or 0 depending on whether
 * the point lies in the rectangle centered on that cell; for a segment, it scores the segment
 * length clipped to that rectangle.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
// ReSharper disable once CheckNamespace
namespace IxdaVan
{
    internal sealed class RectangularNeighborhood : SoldeVik.IxdaVan.Tools.Density.BaseNeighborhood
    {
        /// <summary>
        /// Half extents feed every range and containment test; _area is the full width times
        /// height, e.g. 4 by 6 gives 24.
        /// </summary>
        private readonly double _halfWidth, _halfHeight, _area;
        public RectangularNeighborhood(esriGeometryType type, double height, double width)
        {
            _halfHeight = height / 2;
            _halfWidth = width / 2;
            _area = height * width;
        }
        
        public override double Area => _area;

        /// <summary>
        /// Yields each cell whose center lies inside the rectangle centered on the point, column by
        /// column and top to bottom within a column. Because the helpers clamp indices, a point off
        /// the raster may still yield edge cells, which then score 0.
        /// </summary>
        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint point)
        {
            var colStart = GetFirstColumn(point.X);
            var colEnd = GetLastColumn(point.X);
            var rowStart = GetFirstRow(point.Y);
            var rowEnd = GetLastRow(point.Y);
            for (var col = colStart; col <= colEnd; col++)
            {
                for (var row = rowStart; row <= rowEnd; row++)
                {
                    yield return new KeyValuePair<int, int>(col, row);
                }
            }
        }

        /// <summary>
        /// Yields candidate cells for a segment: cells whose centers fall in the area swept by the
        /// rectangle as its center slides from one end to the other. A zero-length segment uses the
        /// point case. The sweep walks columns when dx &lt; dy and rows otherwise, so a 45-degree
        /// segment takes the row branch. Each column or row gets one contiguous range, bounded near
        /// the ends by the end rectangles and in between by the line shifted by offset.
        /// </summary>
        protected override IEnumerable<KeyValuePair<int, int>> GetPixels(WKSPoint fromPoint, WKSPoint toPoint)
        {
            var dx = Math.Abs(fromPoint.X - toPoint.X);
            var dy = Math.Abs(fromPoint.Y - toPoint.Y);
            if (fromPoint.X == toPoint.X && fromPoint.Y == toPoint.Y)
            {
                foreach (var pixel in GetPixels(fromPoint))
                {
                    yield return pixel;
                }
                yield break;
            }

            WKSPoint startPoint, endPoint;
            if (dx < dy)
            {
                // startPoint is the end with the smaller X; with equal X the toPoint becomes
                // startPoint.
                if (fromPoint.X < toPoint.X)
                {
                    startPoint.X = fromPoint.X;
                    startPoint.Y = fromPoint.Y;
                    endPoint.X = toPoint.X;
                    endPoint.Y = toPoint.Y;
                }
                else
                {
                    startPoint.X = toPoint.X;
                    startPoint.Y = toPoint.Y;
                    endPoint.X = fromPoint.X;
                    endPoint.Y = fromPoint.Y;
                }
                // Algebraically this equals _halfWidth * dy / dx, the change in the line's y
                // across half the rectangle width. The swept band therefore spans line y ± offset,
                // and GetFirstRow/GetLastRow widen each side by _halfHeight. For a vertical
                // segment, offset and slope fall back to 0 and the end rows set the range.
                var offset = dx != 0.0
                    ? (-dx + _halfWidth) * dy / dx + dy
                    : 0.0;
                var slope = endPoint.X - startPoint.X != 0.0
                    ? (endPoint.Y - startPoint.Y) / (endPoint.X - startPoint.X)
                    : 0.0;
                var colStart = GetFirstColumn(startPoint.X);
                var colEnd = GetLastColumn(endPoint.X);
                // Starts half a cell before colStart because centerX is advanced at the top of
                // each pass, so the first pass sees the center of colStart.
                var centerX = _xOrigin + (colStart - 0.5) * _cellSizeRaster;
                for (var col = colStart; col <= colEnd; col++)
                {
                    centerX += _cellSizeRaster;
                    int rowStart, rowEnd;
                    // The column is still under the rectangle around the left end. One bound comes
                    // from that end's rectangle. The other comes from the shifted line, or from
                    // the right end's rectangle when the column is also within _halfWidth of it,
                    // as with short or vertical segments.
                    if (centerX < startPoint.X + _halfWidth)
                    {
                        // On a rising segment, higher y means a smaller row index. So rowStart,
                        // the upper bound, comes from line + offset or from the end's top, and
                        // rowEnd comes from the bottom of the start rectangle.
                        if (startPoint.Y < endPoint.Y)
                        {
                            rowStart = centerX < endPoint.X - _halfWidth
                                ? GetFirstRow(startPoint.Y + (centerX - startPoint.X) * slope + offset)
                                : GetFirstRow(endPoint.Y);
                            rowEnd = GetLastRow(startPoint.Y);
                        }
                        else
                        {
                            rowEnd = centerX < endPoint.X - _halfWidth
                                ? GetLastRow(startPoint.Y + (centerX - startPoint.X) * slope - offset)
                                : GetLastRow(endPoint.Y);
                            rowStart = GetFirstRow(startPoint.Y);
                        }
                    }
                    else if (centerX > endPoint.X - _halfWidth)
                    {
                        // The column is under the right end's rectangle only: the bound on the
                        // end's side comes from that rectangle, and the other from the shifted
                        // line.
                        if (startPoint.Y < endPoint.Y)
                        {
                            rowStart = GetFirstRow(endPoint.Y);
                            rowEnd = GetLastRow(startPoint.Y + (centerX - startPoint.X) * slope - offset);
                        }
                        else
                        {
                            rowStart = GetFirstRow(startPoint.Y + (centerX - startPoint.X) * slope + offset);
                            rowEnd = GetLastRow(endPoint.Y);
                        }
                    }
                    else
                    {
                        // An interior column takes the band between line + offset and line -
                        // offset.
                        rowStart = GetFirstRow(startPoint.Y + (centerX - startPoint.X) * slope + offset);
                        rowEnd = GetLastRow(startPoint.Y + (centerX - startPoint.X) * slope - offset);
                    }

                    for (var row = rowStart; row <= rowEnd; row++)
                    {
                        yield return new KeyValuePair<int, int>(col, row);
                    }
                }
            }
            else
            {
                // In the row branch, startPoint is the higher end, so rows run top to bottom along
                // the segment; with equal Y the toPoint becomes startPoint.
                if (fromPoint.Y > toPoint.Y)
                {
                    startPoint.X = fromPoint.X;
                    startPoint.Y = fromPoint.Y;
                    endPoint.X = toPoint.X;
                    endPoint.Y = toPoint.Y;
                }
                else
                {
                    startPoint.X = toPoint.X;
                    startPoint.Y = toPoint.Y;
                    endPoint.X = fromPoint.X;
                    endPoint.Y = fromPoint.Y;
                }
                // Same scheme with axes swapped: this equals _halfHeight * dx / dy. The slope
                // below is the change in x per unit of downward y, which matches the row order.
                var offset = dy != 0.0
                    ? (-dy + _halfHeight) * dx / dy + dx
                    : 0.0;
                var slope = startPoint.Y - endPoint.Y != 0.0
                    ? (endPoint.X - startPoint.X) / (startPoint.Y - endPoint.Y)
                    : 0.0;
                var rowStart = GetFirstRow(startPoint.Y);
                var rowEnd = GetLastRow(endPoint.Y);
                // Starts half a cell above rowStart because centerY is lowered at the top of each
                // pass, so the first pass sees the center of rowStart.
                var centerY = _yUpper - (rowStart - 0.5) * _cellSizeRaster;
                for (var row = rowStart; row <= rowEnd; row++)
                {
                    centerY -= _cellSizeRaster;
                    int colStart, colEnd;
                    // The row is still under the top end's rectangle. The column bound on the far
                    // side comes from the shifted line, or from the lower end's rectangle when the
                    // row is within _halfHeight of both ends.
                    if (centerY > startPoint.Y - _halfHeight)
                    {
                        if (startPoint.X < endPoint.X)
                        {
                            colEnd = centerY > endPoint.Y + _halfHeight
                                ? GetLastColumn(startPoint.X + (startPoint.Y - centerY) * slope + offset)
                                : GetLastColumn(endPoint.X);
                            colStart = GetFirstColumn(startPoint.X);
                        }
                        else
                        {
                            colStart = centerY > endPoint.Y + _halfHeight
                                ? GetFirstColumn(startPoint.X + (startPoint.Y - centerY) * slope - offset)
                                : GetFirstColumn(endPoint.X);
                            colEnd = GetLastColumn(startPoint.X);
                        }
                    }
                    else if (centerY < endPoint.Y + _halfHeight)
                    {
                        // The row is under the lower end's rectangle only. The bound facing away
                        // from the top end comes from that rectangle, and the other from the line
                        // traced back from the lower end.
                        if (startPoint.X < endPoint.X)
                        {
                            colStart = GetFirstColumn(endPoint.X + (endPoint.Y - centerY) * slope - offset);
                            colEnd = GetLastColumn(endPoint.X);
                        }
                        else
                        {
                            colEnd = GetLastColumn(endPoint.X + (endPoint.Y - centerY) * slope + offset);
                            colStart = GetFirstColumn(endPoint.X);
                        }
                    }
                    else
                    {
                        // An interior row takes the columns between line x - offset and line x +
                        // offset.
                        colStart = GetFirstColumn(startPoint.X + (startPoint.Y - centerY) * slope - offset);
                        colEnd = GetLastColumn(startPoint.X + (startPoint.Y - centerY) * slope + offset);
                    }

                    for (var col = colStart; col <= colEnd; col++)
                    {
                        yield return new KeyValuePair<int, int>(col, row);
                    }
                }
            }
        }

        /// <summary>
        /// Cell centers sit at half-cell offsets: with origin 0 and cell size 10, column 2 has
        /// center x 25 and row 0 has center y _yUpper - 5.
        /// </summary>
        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint point)
        {
            return GetCoverage(_xOrigin + _cellSizeRaster * (pixel.Key + 0.5), _yUpper - _cellSizeRaster * (pixel.Value + 0.5), point);
        }

        /// <summary>
        /// A segment's weight is its length in map units inside the rectangle centered on the cell,
        /// converted to float.
        /// </summary>
        protected override float CalculateValue(KeyValuePair<int, int> pixel, WKSPoint fromPoint, WKSPoint toPoint)
        {
            return Convert.ToSingle(GetClippedLength(_xOrigin + _cellSizeRaster * (pixel.Key + 0.5),
                _yUpper - _cellSizeRaster * (pixel.Value + 0.5), fromPoint, toPoint));
        }

        /// <summary>
        /// Returns the first column whose center is at or right of x - _halfWidth. Example: origin
        /// 0, cell size 10, x 23, half width 5. Then left is 18 and truncation gives 1, whose
        /// center 15 lies left of 18, so column 2 (center 25) is returned. A left edge at or before
        /// the origin gives 0, and results past the raster clamp to the last column.
        /// </summary>
        private int GetFirstColumn(double x)
        {
            var left = x - _halfWidth;
            var col = 0;
            if (_xOrigin < left)
            {
                col = (int) ((left - _xOrigin) / _cellSizeRaster);
                if (_xOrigin + (col + 0.5) * _cellSizeRaster < left)
                {
                    col++;
                }
            }

            if (col >= RasterWidth)
            {
                return RasterWidth - 1;
            }
            return col;
        }

        /// <summary>
        /// Mirrors GetFirstColumn for rows counted down from _yUpper: returns the first row whose
        /// center is at or below y + _halfHeight. A top at or above _yUpper gives 0, and results
        /// past the raster clamp to the last row.
        /// </summary>
        private int GetFirstRow(double y)
        {
            var top = y + _halfHeight;
            var row = 0;
            if (_yUpper > top)
            {
                row = (int) ((_yUpper - top) / _cellSizeRaster);
                if (_yUpper - (row + 0.5) * _cellSizeRaster > top)
                {
                    row++;
                }
            }
            
            if (row >= RasterHeight)
            {
                return RasterHeight - 1;
            }
            
            return row;
        }

        /// <summary>
        /// Returns the last column whose center is at or left of x + _halfWidth. A right edge
        /// beyond the raster gives the last column, and a rectangle wholly left of the origin
        /// yields a negative index that is clamped to 0.
        /// </summary>
        private int GetLastColumn(double x)
        {
            var right = x + _halfWidth;
            int col;
            if (_xOrigin + _cellSizeRaster * RasterWidth >= right)
            {
                col = (int) ((right - _xOrigin) / _cellSizeRaster);
                if (_xOrigin + (col + 0.5) * _cellSizeRaster > right)
                {
                    col--;
                }
            }
            else
            {
                col = RasterWidth - 1;
            }

            if (col < 0)
            {
                return 0;
            }
            return col;
        }

        /// <summary>
        /// Returns the last row whose center is at or above y - _halfHeight. A bottom at or below
        /// _yOrigin gives the last row, and negative results clamp to 0.
        /// </summary>
        private int GetLastRow(double y)
        {
            var bottom = y - _halfHeight;
            var row = RasterHeight - 1;
            if (bottom > _yOrigin)
            {
                row = (int) ((_yUpper - bottom) / _cellSizeRaster);
                if (_yUpper - (row + 0.5) * _cellSizeRaster < bottom)
                {
                    row--;
                }
            }
            
            if (row < 0)
            {
                return 0;
            }

            return row;
        }

        /// <summary>
        /// Bounds are inclusive, so a point exactly on the rectangle's edge counts as covered.
        /// </summary>
        private float GetCoverage(double centerX, double centerY, WKSPoint point)
        {
            if (point.X <= centerX + _halfWidth && point.X >= centerX - _halfWidth &&
                point.Y <= centerY + _halfHeight && point.Y >= centerY - _halfHeight)
            {
                return 1f;
            }

            return 0f;
        }

        /// <summary>
        /// Computes the length of the segment inside the rectangle centered on (centerX, centerY)
        /// by parametric clipping. The parameter t runs from 0 at (x1, y1) to 1 at (x2, y2).
        /// </summary>
        private double GetClippedLength(double centerX, double centerY, WKSPoint fromPoint, WKSPoint toPoint)
        {
            var left = centerX - _halfWidth;
            var right = centerX + _halfWidth;
            var top = centerY + _halfHeight;
            var bottom = centerY - _halfHeight;
            // Rejects early when both ends lie beyond the same edge. This also means that, in the
            // neither-inside part below, each clip step is reached only when the segment spans
            // that edge's line, so its x or y difference is nonzero.
            if (left > fromPoint.X && left > toPoint.X || right < fromPoint.X && right < toPoint.X ||
                top < fromPoint.Y && top < toPoint.Y || bottom > fromPoint.Y && bottom > toPoint.Y)
            {
                return 0.0;
            }

            var x1 = fromPoint.X;
            var y1 = fromPoint.Y;
            var x2 = toPoint.X;
            var y2 = toPoint.Y;
            var fromInside = x1 <= right && x1 >= left && y1 <= top && y1 >= bottom;
            var toInside = x2 <= right && x2 >= left && y2 <= top && y2 >= bottom;
            if (fromInside && toInside)
            {
                return GeometryMath.Distance(x1, y1, x2, y2);
            }

            double t;
            // Exactly one end is inside, so the segment leaves through one edge. The edges are
            // tried in the order right, left, top, bottom. An edge counts when its crossing has t
            // in [0, 1] and lies within that edge's span. The value -1 marks an edge parallel to
            // the segment so that its test fails. If no edge matches, an ArgumentException is
            // thrown.
            if (fromInside || toInside)
            {
                double insideX, insideY;
                if (fromInside)
                {
                    insideX = x1;
                    insideY = y1;
                }
                else
                {
                    insideX = x2;
                    insideY = y2;
                }

                t = x2 != x1 ? (right - x1) / (x2 - x1) : -1.0;
                var clipX = t * (x2 - x1) + x1;
                var clipY = t * (y2 - y1) + y1;
                if (t <= 1.0 && t >= 0.0 && clipY <= top && clipY >= bottom)
                {
                    return GeometryMath.Distance(insideX, insideY, clipX, clipY);
                }

                t = x2 != x1 ? (left - x1) / (x2 - x1) : -1.0;
                clipX = t * (x2 - x1) + x1;
                clipY = t * (y2 - y1) + y1;
                if (t <= 1.0 && t >= 0.0 && clipY <= top && clipY >= bottom)
                {
                    return GeometryMath.Distance(insideX, insideY, clipX, clipY);
                }

                t = y2 != y1 ? (top - y1) / (y2 - y1) : -1.0;
                clipX = t * (x2 - x1) + x1;
                clipY = t * (y2 - y1) + y1;
                if (t <= 1.0 && t >= 0.0 && clipX <= right && clipX >= left)
                {
                    return GeometryMath.Distance(insideX, insideY, clipX, clipY);
                }

                t = y2 != y1 ? (bottom - y1) / (y2 - y1) : -1.0;
                clipX = t * (x2 - x1) + x1;
                clipY = t * (y2 - y1) + y1;
                if (t <= 1.0 && t >= 0.0 && clipX <= right && clipX >= left)
                {
                    return GeometryMath.Distance(insideX, insideY, clipX, clipY);
                }
                
                throw new ArgumentException(StringLookup.Decrypt("YGIMSKLLKRKHLCVLPCNILEIMNCXMKTROHHFPCPVNLMF", 61771));
            }

            // Neither end is inside. The ends are ordered by x, so the start is clipped against
            // the left edge and the end against the right. Each is then pulled onto the bottom or
            // top edge if it still lies outside vertically. If that crossing falls beyond the left
            // or right edge, the segment passes the rectangle's corner and scores 0.
            if (x1 > x2)
            {
                var tempX = x1;
                x1 = x2;
                x2 = tempX;
                var tempY = y1;
                y1 = y2;
                y2 = tempY;
            }

            var startX = x1;
            var startY = y1;
            var endX = x2;
            var endY = y2;
            // Example: center (0, 0), both half sizes 1, segment (-3, 0) to (3, 0). Here t = 2/6
            // moves the start to (-1, 0), the right clip below uses t = 4/6 to move the end to (1,
            // 0), and the length is 2.
            if (x1 < left)
            {
                t = (left - x1) / (x2 - x1);
                startX = t * (x2 - x1) + x1;
                startY = t * (y2 - y1) + y1;
            }
            if (startY < bottom)
            {
                t = (bottom - y1) / (y2 - y1);
                startX = t * (x2 - x1) + x1;
                if (startX < left)
                {
                    return 0.0;
                }
                startY = t * (y2 - y1) + y1;
            }
            else if (startY > top)
            {
                t = (top - y1) / (y2 - y1);
                startX = t * (x2 - x1) + x1;
                if (startX < left)
                {
                    return 0.0;
                }
                startY = t * (y2 - y1) + y1;
            }

            if (x2 > right)
            {
                t = (right - x1) / (x2 - x1);
                endX = t * (x2 - x1) + x1;
                endY = t * (y2 - y1) + y1;
            }
            if (endY < bottom)
            {
                t = (bottom - y1) / (y2 - y1);
                endX = t * (x2 - x1) + x1;
                if (endX > right)
                {
                    return 0.0;
                }
                endY = t * (y2 - y1) + y1;
            }
            else if (endY > top)
            {
                t = (top - y1) / (y2 - y1);
                endX = t * (x2 - x1) + x1;
                if (endX > right)
                {
                    return 0.0;
                }
                endY = t * (y2 - y1) + y1;
            }

            return GeometryMath.Distance(startX, startY, endX, endY);
        }
    }
}
