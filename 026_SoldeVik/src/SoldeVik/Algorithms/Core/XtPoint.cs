/*
 * Plain mutable point types: Point2D holds X and Y, and Point3D extends it with Z, so a Point3D
 * can be passed wherever a Point2D is expected.
 */
namespace SoldeVik.Algorithms.Core
{
    /// <summary>
    /// Represents a 2D point.
    /// </summary>
    public class Point2D
    {
        private double fEx;
        private double fEy;

        public double X
        {
            get { return this.fEx; }
            set { this.fEx = value; }
        }

        public double Y
        {
            get { return this.fEy; }
            set { this.fEy = value; }
        }
    }
}

namespace IxdaVan
{
    /// <summary>
    /// Represents a 3D point.
    /// </summary>
    internal class Point3D : SoldeVik.Algorithms.Core.Point2D
    {
        /// <summary>
        /// Z, like X and Y, stays 0 until it is set.
        /// </summary>
        private double fEz;

        public double Z
        {
            get { return this.fEz; }
            set { this.fEz = value; }
        }
    }
}
