using ESRI.ArcGIS.Geometry;

using SoldeVik.Common.Converters;

namespace IxdaVan
{
    internal struct Point2D2
    {
        /// <summary>
        /// Precision used to tolerate different numerical representation, i.e.
        /// for geographic coordinates the value of 0.000001 ~ 10^(-6) ~ 0.1 m
        /// </summary>
        public static double Tolerance = 1E-6;

        #region Fields


        private readonly double _x;
        private readonly double _y;
        

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with given X and Y coordinates.
        /// </summary>

        public Point2D2(double x, double y)
        {
            this._x = x;
            this._y = y;
        }

        #endregion

        #region Properties
        /// <summary>
        /// X-Coordinate of the instance.
        /// </summary>
        public double X
        {
            get
            {
                return this._x;
            }
        }
        /// <summary>
        /// Y-Coordinate of the instance.
        /// </summary>
        public double Y
        {
            get
            {
                return this._y;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Indicates whether the current instance is equal to another instance of the same type.
        /// </summary>
        public bool Equals(Point2D2 other)
        {
            if (double.IsNaN(this.X) && double.IsNaN(this.Y) &&
                double.IsNaN(other.X) && double.IsNaN(other.Y))
            {
                return true;
            }

            return System.Math.Abs(this.X - other.X) < Tolerance &&
                   System.Math.Abs(this.Y - other.Y) < Tolerance;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return System.Math.Round(this.X, 15).GetHashCode() * 397 ^ System.Math.Round(this.Y, 15).GetHashCode();
        }

        /// <summary>
        /// Indicates whether the current instance is equal to a specified object.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is Point2D2 && Equals((Point2D2) obj);
        }

        /// <summary>
        /// Returns a string consisting of the X and Y values formatted as N15 for round-tripping.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:N15}, {1:N15}", this.X, this.Y);
        }

        #endregion
    }
}
