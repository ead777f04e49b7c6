namespace IxdaVan
{
    using SoldeVik.Common.Converters;
    using ESRI.ArcGIS.Geometry;

    /// <summary>
    /// Defines the <see cref="GeometryAggregator" />
    /// </summary>
    internal abstract class GeometryAggregator: Aggregator
    {
        /// <summary>
        /// Processes a geometry
        /// </summary>
        /// <param name="geometry">The <see cref="IGeometry"/></param>
        public abstract void ProcessGeometry(IGeometry geometry);

        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryAggregator"/> class.
        /// </summary>
        /// <param name="inputIndex">The <see cref="int"/></param>
        /// <param name="outputIndex">The <see cref="int"/></param>
        protected GeometryAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
        {
        }
    }
}
