using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Utils.AL
{
    public sealed class EnvelopeBuilder : GeometryBuilder<IEnvelope>
    {
        public EnvelopeBuilder(ISpatialReference spatialReference = null)
            : base(spatialReference)
        {
            _geometry = new EnvelopeClass()
            {
                SpatialReference = spatialReference
            };
        }

        /// <summary>
        /// Create an instance of a class extending <see cref="IEnvelope"/> that is Z-aware
        /// and uses the specified <see cref="WKSPointZ"/> values for the minimum and maximum
        /// coordinates.
        /// </summary>
        /// <param name="minCoord">Minimum coordinate of the envelope.</param>
        /// <param name="maxCoord">Maxinimum coordinate of the envelope.</param>
        /// <returns>An <see cref="IEnvelope"/>.</returns>
        public static IEnvelope CreateEnvelope(WKSPointZ minCoord, WKSPointZ maxCoord, ISpatialReference spatialReference = null)
        {
            return new EnvelopeClass()
            {
                XMin = minCoord.X,
                YMin = minCoord.Y,
                ZMin = minCoord.Z,
                XMax = maxCoord.X,
                YMax = maxCoord.Y,
                ZMax = maxCoord.Z,
                SpatialReference = spatialReference,
                ZAware = true
            };
        }

        /// <summary>
        /// Create an instance of a class extending <see cref="IEnvelope"/> that uses the specified
        /// X- and Y-coordinate values to define the envelope minimum and maximum coordinates.
        /// </summary>
        /// <returns>An <see cref="IEnvelope"/>.</returns>
        public static IEnvelope CreateEnvelope(double xMin, double yMin, double xMax, double yMax, ISpatialReference spatialReference = null)
        {

            return new EnvelopeClass()
            {
                XMin = xMin,
                YMin = yMin,
                XMax = xMax,
                YMax = yMax,
                SpatialReference = spatialReference,
                ZAware = false
            };
        }


    }
}
