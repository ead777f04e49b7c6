/*
 * Reads raster bands into memory as doubles and provides small point and point-set types for
 * comparing coordinates. PixelBlockReader copies a typed pixel block into a flat row-major double
 * array. CachedRasterReader loads a window of rows as a block and passes it to the
 * PixelBlockReader that matches the band's pixel type. It answers value and no-data queries from
 * that window and reloads whenever a requested pixel falls outside it. GeoPoint keeps coordinates
 * at thousandth precision, and PointSet compares two point lists as sets using GeoPoint ordering.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.Resources;

namespace IxdaVan
{
    [SuppressMessage("ReSharper", "CSharpWarnings::CS1591")]
    internal class PixelBlockReader<TPixelType> : PixelBlockWrapper
    {
        public PixelBlockReader(IPixelBlock pixelblock): base(pixelblock)
        {
        }

        /// <summary>
        /// Indexes go straight to the underlying array, so their count and order must match its
        /// rank; the two-argument indexer and CopyPixelsTo put the column first and the row second.
        /// </summary>
        public TPixelType this[int[] indexes]
        {
            get { return (TPixelType)safeArray.GetValue(indexes); }
            set { safeArray.SetValue(value, indexes); }
        }

        public TPixelType this[int x, int y]
        {
            get
            {
                return this[new[]{x,y}];
            }
            set
            {
                this[new[] { x, y }] = value;
            }
        }

        /// <summary>
        /// Fills the array row by row, so pixel (col, row) lands at col + row * width; in a block 4
        /// wide, pixel (1, 2) goes to index 9. An array that is null or shorter than width * height
        /// is left untouched and no error is raised.
        /// </summary>
        public void CopyPixelsTo(double[] array)
        {
            var width = PixelBlock.Width;
            var height = PixelBlock.Height;
            if (array == null || array.Length < width * height)
            {
                return;
            }
            var indexes = new int[2];
            for (var row = 0; row < height; row++)
            {
                indexes[1] = row;
                for (var col = 0; col < width; col++)
                {
                    indexes[0] = col;
                    array[col + row * width] = Convert.ToDouble(this[indexes]);
                }
            }
        }
    }

    /// <summary>
    /// Stores each coordinate as an integer count of thousandths, truncated toward zero, so
    /// 12.34567 becomes 12345 and X reads back as 12.345; equality and hashing ignore anything past
    /// the third decimal.
    /// </summary>
    internal class GeoPoint : IEquatable<GeoPoint>, IComparable<GeoPoint>
    {
        private readonly int _x;
        private readonly int _y;

        public GeoPoint(double x, double y)
        {
            _x = (int)(x * 1000);
            _y = (int)(y * 1000);
        }

        public double X
        {
            get { return (double)_x / 1000; }
        }

        public double Y
        {
            get { return (double)_y / 1000; }
        }

        public bool Equals(GeoPoint other)
        {
            return X == other.X && Y == other.Y;
        }

        /// <summary>
        /// Orders by Y first and looks at X only when the Y values are equal, so a sorted PointSet
        /// runs row by row; each difference is cast to int before its sign is tested, and a null
        /// argument sorts before this point.
        /// </summary>
        public int CompareTo(GeoPoint other)
        {
            if (other == null)
            {
                return 1;
            }
            if (Y != other.Y)
            {
                if ((int)(Y - other.Y) > 0)
                {
                    return 1;
                }
                if ((int)(Y - other.Y) < 0)
                {
                    return -1;
                }
                return 0;
            }
            if ((int)(X - other.X) < 0)
            {
                return -1;
            }
            if ((int)(X - other.X) > 0)
            {
                return 1;
            }
            return 0;
        }
    }

    internal class GeoPointComparer : IEqualityComparer<GeoPoint>
    {
        /// <summary>
        /// Matches GeoPoint.Equals so points can key dictionaries and hash sets; equal points share
        /// X and Y and therefore get the same XOR hash.
        /// </summary>
        public bool Equals(GeoPoint p1, GeoPoint p2)
        {
            return p1.X == p2.X && p1.Y == p2.Y;
        }

        public int GetHashCode(GeoPoint p)
        {
            return p.X.GetHashCode() ^ p.Y.GetHashCode();
        }
    }

    internal class PointSet : List<GeoPoint>, IEquatable<PointSet>
    {
        /// <summary>
        /// Treats both lists as sets: every point of each must be found in the other, so order and
        /// duplicates do not matter and two empty sets are equal. Both lists are sorted in place
        /// first because BinarySearch with the default comparer relies on GeoPoint.CompareTo order,
        /// which leaves the caller's lists reordered.
        /// </summary>
        public bool Equals(PointSet other)
        {
            if (other == null)
            {
                return false;
            }
            Sort();
            other.Sort();
            foreach (var point in this)
            {
                if (other.BinarySearch(point) < 0)
                {
                    return false;
                }
            }
            foreach (var point in other)
            {
                if (BinarySearch(point) < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    internal class PointSetList : List<PointSet> { }

    /// <summary>
    /// Immutable column and row pair used to address RasterGrid cells.
    /// </summary>
    internal sealed class PixelIndex
    {
        public PixelIndex(int x, int y)
        {
            X = x;
            Y = y;
        }
        public int X { get; private set; }
        public int Y { get; private set; }
    }

    /// <summary>
    /// Fixed-size grid read through PixelIndex; subclasses decide the storage and which cells carry
    /// data.
    /// </summary>
    internal abstract class RasterGrid<T>
    {
        protected RasterGrid(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public abstract T this[PixelIndex coords] { get; set; }
        public abstract bool IsDataPixel(PixelIndex coords);
    }

    /// <summary>
    /// Read-only grid over one raster band that keeps a window of rows as doubles and multiplies
    /// each value by the z factor when it is read.
    /// </summary>
    internal sealed class CachedRasterReader : RasterGrid<double>
    {
        private readonly IRasterBand _rasterBand;
        private ESRI.ArcGIS.DataSourcesRaster.IPixelBlock3 _current;
        private readonly int _fullBlockWidth;
        private readonly int _fullBlockHeight;
        private int _grabXFrom;
        private int _grabYFrom;
        private int _grabXTo;
        private int _grabYTo;
        private long _blockNumber;
        private long _lastBlockGrabbed;
        private readonly double[] _currentArray;
        private readonly double _zFactor;

        public CachedRasterReader(IRasterBand rasterBand, double zFactor) : base(((IRasterProps)rasterBand).Width, ((IRasterProps)rasterBand).Height)
        {
            _rasterBand = rasterBand;
            _fullBlockWidth = Width;
            // Rows per window, chosen so that a full-width window holds about ten million pixels;
            // a width of 1000 gives 10000 rows.
            _fullBlockHeight = 10000000/Width;
            // The window starts out empty and inverted, so the first lookup falls outside it and
            // triggers a load.
            _grabXFrom = Int32.MaxValue;
            _grabYFrom = Int32.MaxValue;
            _grabXTo = -1;
            _grabYTo = -1;
            _blockNumber = 0;
            _lastBlockGrabbed = 0;
            
            // Sized for the whole raster, so any clamped window fits; each window's pixels start
            // at index 0.
            _currentArray = new double[Width*Height];
            _zFactor = zFactor;
        }

        public override double this[PixelIndex i]
        {
            get { return GetDataPixelValue(i) * _zFactor; }
            // Writes are rejected because the grid only reads the band.
            set { throw new NotSupportedException(); }
        }

        public override bool IsDataPixel(PixelIndex i)
        {
            // Until a window has been loaded, every pixel counts as data.
            if (_current == null)
            {
                return true;
            }
            var x = i.X;
            // PixelIndex rows count up from the bottom, while band rows count down from the top;
            // with Height 100, index row 0 maps to band row 99.
            var y = Height - i.Y - 1;
            if (x < _grabXFrom || x >= _grabXTo ||
                y < _grabYFrom || y >= _grabYTo)
            {
                GrabData(x, y);
            }
            var xx = x - _grabXFrom;
            var yy = y - _grabYFrom;
            // Reads the no-data mask of the first plane of the loaded block, where a value of 1
            // marks a data pixel.
            return Convert.ToByte(_current.GetNoDataMaskVal(0, xx, yy)) == 1;
        }

        private double GetDataPixelValue(PixelIndex pixel)
        {
            _blockNumber++;
            var x = pixel.X;
            var y = Height - pixel.Y - 1;

            if (x < _grabXFrom || x >= _grabXTo ||
                y < _grabYFrom || y >= _grabYTo)
            {
                GrabData(x, y);
            }
            var xx = x - _grabXFrom;
            // The row stride is the window width, which matches how CopyPixelsTo laid out the
            // block.
            return _currentArray[(_grabXTo - _grabXFrom)*(y - _grabYFrom) + xx];
        }

        /// <summary>
        /// Loads the first window from the top-left corner of the band, so lookups near the top
        /// need no reload.
        /// </summary>
        public void Read()
        {
            GrabData(0, 0);
        }

        /// <summary>
        /// Loads a window that starts at column x and runs to the right edge. It spans from 10 rows
        /// above y to y + _fullBlockHeight - 12, clamped to the raster. With Width 1000 and Height
        /// 20000, a request at y 50 loads rows 40 up to but not including 10038, so nearby rows
        /// above and below are served from the cache.
        /// </summary>
        private void GrabData(int x, int y)
        {
            _lastBlockGrabbed++;
            _grabXFrom = x;
            _grabXTo = x + _fullBlockWidth;
            _grabYTo = y + (_fullBlockHeight - 12);
            _grabYFrom = y - 10;

            if (_grabXFrom < 0)
                _grabXFrom = 0;
            if (_grabYFrom < 0)
                _grabYFrom = 0;
            if (_grabXTo > Width)
                _grabXTo = Width;
            if (_grabYTo > Height)
                _grabYTo = Height;

            var rawPixels = (IRawPixels)_rasterBand;
            var fromPnt = new PntClass();
            // The block is sized to the clamped window, with its width as the first coordinate and
            // its height as the second.
            fromPnt.SetCoords(_grabXTo-_grabXFrom, _grabYTo-_grabYFrom);
            var currentT = rawPixels.CreatePixelBlock(fromPnt);

            //Get the data pixels for the Value Band.
            var initPnt = new PntClass();
            initPnt.SetCoords(_grabXFrom, _grabYFrom);
            rawPixels.Read(initPnt, currentT);
            _current = currentT as IPixelBlock3;

            var pixelType = ((IRasterProps)_rasterBand).PixelType;

            // Each pixel type gets a reader of the matching CLR type so that the array cast
            // succeeds. Signed and unsigned 8-bit data are both read as byte, and any other type
            // raises an exception carrying the resource message.
            switch (pixelType)
            {
                case rstPixelType.PT_UCHAR:
                case rstPixelType.PT_CHAR:
                    new PixelBlockReader<byte>(currentT).CopyPixelsTo(_currentArray);
                    break;
                case rstPixelType.PT_USHORT:
                    new PixelBlockReader<UInt16>(currentT).CopyPixelsTo(_currentArray);
                    break;
                case rstPixelType.PT_SHORT:
                    new PixelBlockReader<Int16>(currentT).CopyPixelsTo(_currentArray);
                    break;
                case rstPixelType.PT_ULONG:
                    new PixelBlockReader<UInt32>(currentT).CopyPixelsTo(_currentArray);
                    break;
                case rstPixelType.PT_LONG:
                    new PixelBlockReader<Int32>(currentT).CopyPixelsTo(_currentArray);
                    break;
                case rstPixelType.PT_DOUBLE:
                    new PixelBlockReader<double>(currentT).CopyPixelsTo(_currentArray);
                    break;
                case rstPixelType.PT_FLOAT:
                    new PixelBlockReader<float>(currentT).CopyPixelsTo(_currentArray);
                    break;
                default:
                    throw new Exception(Resource.UnsupportedPixelType);
            }
        }
    }
}
