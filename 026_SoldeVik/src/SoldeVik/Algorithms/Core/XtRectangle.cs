namespace SoldeVik.Algorithms.Core
{
    /// <summary>
    /// Represents a 2D rectangle.
    /// </summary>
    public class XtRectangle
    {
        // Constructors //

        public XtRectangle(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            XMax = xMax;
            YMin = yMin;
            YMax = yMax;
        }

        // Properties //

        /// <summary>
        /// The X coordinate of the left vertex.
        /// </summary>
        public double XMin { get; set; }

        /// <summary>
        /// The Y coordinate of the bottom vertex.
        /// </summary>
        public double YMin { get; set; }

        /// <summary>
        /// The X coordinate of the right vertex.
        /// </summary>
        public double XMax { get; set; }

        /// <summary>
        /// The Y coordinate of the top vertex.
        /// </summary>
        public double YMax { get; set; }

        /// <summary>
        /// The length of the X axis.
        /// </summary>
        public double Width
        {
            get { return this.XMax - this.XMin; }
        }

        /// <summary>
        /// The length of the Y axis.
        /// </summary>
        public double Height
        {
            get { return this.YMax - this.YMin; }
        }

        /// <summary>
        /// Indicates whether or not the rectangle has both a length and width
        /// of zero.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.Width == 0 && this.Height == 0; }
        }

        /// <summary>
        /// Determines if two rectangles intersect.
        /// </summary>
        /// <param name="lhs">The left-hand side of the comparison.</param>
        /// <param name="rhs">The right-hand side of the comparison.</param>
        /// <returns>True if the rectangles intersect, otherwise false.</returns>
        public static bool Intersect(XtRectangle lhs, XtRectangle rhs)
        {
            return lhs.XMin <= rhs.XMax &&
                   lhs.YMin <= rhs.YMax &&
                   lhs.XMax >= rhs.XMin &&
                   lhs.YMax >= rhs.YMin;
        }
    }
}
