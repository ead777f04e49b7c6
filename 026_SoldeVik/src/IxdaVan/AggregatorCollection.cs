namespace IxdaVan
{
    using System.Collections.Generic;

    using SoldeVik.Common.Converters;

    internal class AggregatorCollection
    {
        private readonly List<Aggregator> aggregators;

        /// <summary>
        /// Gets the Aggregators
        /// </summary>
        public List<Aggregator> Aggregators => this.aggregators;

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregatorCollection"/> class.
        /// </summary>
        /// <param name="aggregators">The <see cref="List{Aggregator}"/></param>
        public AggregatorCollection(List<Aggregator> aggregators)
        {
            this.aggregators = aggregators;
        }

        /// <summary>
        /// The ResetAll
        /// </summary>
        public void ResetAll()
        {
            foreach (var aggregator in this.Aggregators)
            {
                aggregator.Reset();
            }
        }

        /// <summary>
        /// The Add
        /// </summary>
        /// <param name="row">The <see cref="ESRI.ArcGIS.Geodatabase.IRow"/></param>
        public void Add(ESRI.ArcGIS.Geodatabase.IRow row)
        {
            foreach (var aggregator in this.Aggregators)
            {
                aggregator.Add(row);
            }
        }

    }
}
