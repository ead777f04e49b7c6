/*
 * Holds a 2D point compared with a 1e-6 tolerance, plus a mutable empty flag used to drop points
 * from a hull. Once emptied, a point reads as (0, 0), equals every other empty point and equals no
 * non-empty one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace SoldeVik.IxdaVan.Utilities.ConvexHull
{
    public struct XtHullPoint : IEquatable<XtHullPoint>
    {
        /// <summary>
        /// Both coordinates must differ by less than this for equality, e.g. (1.0000004, 2) equals
        /// (1, 2).
        /// </summary>
        public const double Delta = 1e-06;
        private readonly double _x;
        private readonly double _y;
        private bool _isEmpty;

        public static bool operator ==(XtHullPoint point1, XtHullPoint point2)
        {
            return point1.Equals(point2);
        }

        public static bool operator !=(XtHullPoint point1, XtHullPoint point2)
        {
            return !(point1 == point2);
        }

        public XtHullPoint(double x, double y)
        {
            _x = x;
            _y = y;
            _isEmpty = false;
        }

        public bool IsEmpty => _isEmpty;

        #region Operations

        /// <summary>
        /// Mutates the struct, so the change only sticks when called on a variable or array
        /// element, not on a copy.
        /// </summary>
        public void Empty()
        {
            _isEmpty = true;
        }

        #endregion

        #region Properties

        public double X => _isEmpty ? 0 : _x;

        public double Y => _isEmpty ? 0 : _y;

        #endregion

        #region Public Methods and Operators

        public override int GetHashCode()
        {
            if (IsEmpty)
            {
                return -1;
            }

            // Hashes the coordinates scaled to millionths and truncated; empty points all hash to
            // -1.
            return (Math.Truncate(_x * 1e06).GetHashCode() * 397) ^ Math.Truncate(_y * 1e06).GetHashCode();
        }

        public bool Equals(XtHullPoint other)
        {
            if (_isEmpty && other._isEmpty)
            {
                return true;
            }

            if (_isEmpty ^ other._isEmpty)
            {
                return false;
            }
            
            return Math.Abs(this._x - other._x) < Delta && Math.Abs(this._y - other._y) < Delta;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
           
            return obj is XtHullPoint && Equals((XtHullPoint)obj);
        }

        [SuppressMessage("Globalization", "CA1303:Do not pass literals")]
        public override string ToString()
        {
            if (!_isEmpty)
            {
                // Uses the current culture, so with a decimal comma the text can read (1,5,2).
                return "(" + _x.ToString(CultureInfo.CurrentCulture) + "," + _y.ToString(CultureInfo.CurrentCulture) + ")";
            }

            return "Empty";
        }

        #endregion
    }
}
