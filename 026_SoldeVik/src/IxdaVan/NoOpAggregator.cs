namespace IxdaVan
{
    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.Common.Converters;

    /// <summary>
    /// Defines the <see cref="NoOpAggregator" />
    /// </summary>
    internal class NoOpAggregator: Aggregator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoOpAggregator"/> class.
        /// </summary>
        public NoOpAggregator() : base(-1, -1)
        {
        }

        /// <summary>
        /// The Add
        /// </summary>
        /// <param name="row">The <see cref="IRow"/></param>
        public override void Add(ESRI.ArcGIS.Geodatabase.IRow row)
        {
        }
    }
}
