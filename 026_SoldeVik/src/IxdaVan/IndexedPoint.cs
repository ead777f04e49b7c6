namespace IxdaVan
{
    internal struct IndexedPoint
    {
        private readonly int groupIndex;
        private readonly int pointIndex;
        private readonly Point2D2 point;

        public int GroupIndex { get { return groupIndex; } }
        public int PointIndex { get { return pointIndex; } }
        public Point2D2 Point { get { return point; } }
        public double X
        {
            get { return Point.X; }
        }
        public double Y
        {
            get { return Point.Y; }
        }

#region CONSTRUCTORS
        public IndexedPoint(int groupIndex, int pointIndex, Point2D2 point)
        {
            this.groupIndex = groupIndex;
            this.pointIndex = pointIndex;
            this.point = point;
        }
#endregion

#region Methods
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return GroupIndex ^ 397 * PointIndex;
        }

        /// <summary>
        /// Returns a string consisting of the group index and the X and Y values.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:D}, {1:N7}, {2:N7}", this.GroupIndex, this.X, this.Y);
        }
#endregion
    }
}
