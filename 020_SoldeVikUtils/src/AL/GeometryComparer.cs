/*
 * Compares ArcObjects points in two ways. Point3DComparer gives exact equality and a matching hash
 * for sets and dictionaries. Point3DComparator gives a tolerance-based ordering that sorts by X,
 * then Y, then, when enabled, Z.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Geometry;
using IxdaVan; using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Utils.AL
{
    public sealed class Point3DComparer : IEqualityComparer<IPoint>
    {
        #region IEqualityComparer<IPoint> Members

        public bool Equals(IPoint p1, IPoint p2)
        {
            // Two nulls are unequal as well, and points that differ in Z awareness never match; Z
            // is compared only when both are Z aware.
            if (p1 == null || p2 == null || ((IZAware) p1).ZAware != ((IZAware) p2).ZAware) return false;
            return p1.X == p2.X && p1.Y == p2.Y && (!((IZAware) p1).ZAware || p1.Z == p2.Z);
        }

        public int GetHashCode(IPoint point)
        {
            double x, y;

            point.QueryCoords(out x, out y);

            // Only X and Y feed the hash, so points that are equal under Equals always hash alike,
            // and points that differ only in Z land in the same bucket.
            return (x.GetHashCode() ^ y.GetHashCode()).GetHashCode();
        }

        #endregion
    }

    public sealed class Point3DComparator : IComparer<IPoint>
    {
        private readonly double xyTolerance;
        private readonly double zTolerance;
        private readonly bool zAware;

        public Point3DComparator(double xyTolerance, double zTolerance, bool zAware)
        {
            this.xyTolerance = xyTolerance;
            this.zTolerance = zTolerance;
            this.zAware = zAware;
        }

        #region IComparer<IPoint> Members

        /// <summary>
        /// Zero means neither point sorts before the other, which includes points whose coordinates
        /// differ by less than the tolerances.
        /// </summary>
        public int Compare(IPoint l, IPoint r)
        {
            if (LessThan(l, r)) return -1;
            if (LessThan(r, l)) return 1;
            return 0;
        }

        #endregion

        /// <returns>down-left preference</returns>
        private bool LessThan(IPoint l, IPoint r)
        {
            // Example with XYTolerance 0.01: l=(1,2) and r=(1.005,1) have xDiff -0.005, inside
            // tolerance, and yDiff 1, so this returns false; swapped, yDiff is -1, so r sorts
            // first and Compare(l,r) is 1.
            double xDiff = l.X - r.X;
            double yDiff = l.Y - r.Y;
            double zDiff;

            bool lessThan;

            if (xDiff < -XYTolerance)
            {
                lessThan = true;
            }
            else if (Math.Abs(xDiff) < XYTolerance)
            {
                if (yDiff < -XYTolerance)
                {
                    lessThan = true;
                }
                else if (Math.Abs(yDiff) < XYTolerance)
                {
                    lessThan = false;
                }
                else
                {
                    lessThan = false;
                }
            }
            else
            {
                lessThan = false;
            }

            // Z only breaks ties when the comparator is Z aware and GeometryUtils.HasZ reports Z
            // for the left point.
            if (!zAware || !GeometryUtils.HasZ(l))
                return lessThan;

            zDiff = l.Z - r.Z;

            if (lessThan)
            {
                return true;
            }
            if(Math.Abs(xDiff) > XYTolerance)
            {
                return false;
            }
            if (Math.Abs(yDiff) > XYTolerance)
            {
                return false;
            }
            // X and Y are within tolerance here, so the lower Z sorts first, but only when it is
            // lower by more than ZTolerance.
            return zDiff < -ZTolerance;
        }

        public double XYTolerance
        {
            get { return xyTolerance; }
        }

        public double ZTolerance
        {
            get { return zTolerance; }
        }

        public bool ZAware
        {
            get { return zAware; }
        }
    }
}
