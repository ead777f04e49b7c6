/*
 * A mutable 2-D point and vector type with public fields. It supports lexicographic ordering,
 * exact equality, addition, subtraction, scaling, and dot and cross products. A NaN in X marks the
 * point as empty.
 */
namespace SoldeVik.Algorithms.Core
{
    /// <summary>
    /// Simple two dimensional point with vector arithmetic.
    /// </summary>
    public struct XtWKSPoint
    {
        /// <summary>
        /// default(XtWKSPoint) is (0, 0), which is not empty; only SetEmpty marks a point empty.
        /// </summary>
        public double X;
        public double Y;

        public double Norm()
        {
            // Euclidean length; for (3, 4) this gives 5.
            return System.Math.Sqrt(X * X + Y * Y);
        }

        public double NormSquared()
        {
            // Skips the square root, giving 25 for (3, 4), and still orders lengths correctly.
            return X * X + Y * Y;
        }

        public bool IsEmpty()
        {
            // Only X is checked, so Y can hold any value.
            return double.IsNaN(X);
        }

        public void SetEmpty()
        {
            X = double.NaN;
        }

        /// <summary>
        /// Compares X first and then Y: (1, 5) against (2, 0) gives -1, and (1, 5) against (1, 3)
        /// gives 1. When either X is NaN, both &lt; and &gt; are false, so the result is 0.
        /// </summary>
        public static int Compare(XtWKSPoint x, XtWKSPoint y)
        {
            if (x < y)
                return -1;
            if (x > y)
                return 1;
            return 0;
        }

        public static bool operator ==(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            // Exact floating-point equality, so two empty points are never ==, because NaN never
            // equals NaN.
            return lhs.X == rhs.X && lhs.Y == rhs.Y;
        }

        public static bool operator !=(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            // Always the negation of ==, so it is true for any pair that contains an empty point.
            return lhs.X != rhs.X || !(lhs.Y == rhs.Y);
        }

        public static bool operator <(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            if (lhs.X < rhs.X)
                return true;
            if (lhs.X == rhs.X)
                return lhs.Y < rhs.Y;
            return false;
        }

        public static bool operator >(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            if (lhs.X > rhs.X)
                return true;
            if (lhs.X == rhs.X)
                return lhs.Y > rhs.Y;
            return false;
        }

        public static XtWKSPoint operator +(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            var result = default(XtWKSPoint);
            result.X = lhs.X + rhs.X;
            result.Y = lhs.Y + rhs.Y;
            return result;
        }

        public static XtWKSPoint operator -(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            var result = default(XtWKSPoint);
            result.X = lhs.X - rhs.X;
            result.Y = lhs.Y - rhs.Y;
            return result;
        }

        /// <summary>
        /// Only the point-times-double order is defined.
        /// </summary>
        public static XtWKSPoint operator *(XtWKSPoint p, double factor)
        {
            var result = default(XtWKSPoint);
            result.X = p.X * factor;
            result.Y = p.Y * factor;
            return result;
        }

        /// <summary>
        /// Dot product.
        /// </summary>
        public static double operator *(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            // Gives zero for perpendicular vectors; for example, (1, 0) * (0, 1) = 0.
            return lhs.X * rhs.X + lhs.Y * rhs.Y;
        }

        /// <summary>
        /// Cross product (z component).
        /// </summary>
        public static double operator %(XtWKSPoint lhs, XtWKSPoint rhs)
        {
            // Positive when rhs turns counterclockwise from lhs: (1, 0) % (0, 1) = 1, and
            // reversing the operands gives -1.
            return lhs.X * rhs.Y - lhs.Y * rhs.X;
        }
    }
}
