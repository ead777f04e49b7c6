using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Utils.AL
{
    public sealed class MapPointBuilder : GeometryBuilder<IPoint>
    {
        public MapPointBuilder(ISpatialReference spatialReference = null)
            : base(spatialReference)
        {
            _geometry = new PointClass()
            {
                SpatialReference = spatialReference
            };
        }

        /// <summary>
        /// Create an instance of an <see cref="IPoint"/>-derived class
        /// that has the specified x/y/z-coordinates.
        /// </summary>
        /// <param name="x">Value for the X-coordinate.</param>
        /// <param name="y">Value for the Y-coordinate.</param>
        /// <param name="z">Value for the Z-coordinate.</param>
        /// <returns>A Z-aware <see cref="IPoint"/>.</returns>
        public static IPoint CreateMapPoint(double x, double y, double z, ISpatialReference spatialReference = null)
        {
            return new PointClass()
            {
                X = x,
                Y = y,
                Z = z,
                SpatialReference = spatialReference,
                ZAware = true
            };
        }
    }
}
