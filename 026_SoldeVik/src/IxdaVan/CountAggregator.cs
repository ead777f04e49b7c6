namespace IxdaVan
{
    using System;

    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.Common.Converters;

    /// <summary>
    /// Defines the <see cref="CountAggregator" />
    /// </summary>
    internal class CountAggregator : Aggregator
    {
        /// <summary>
        /// Defines the count
        /// </summary>
        private int count;

        /// <summary>
        /// Defines the predicate
        /// </summary>
        private Predicate<object> predicate;

        /// <summary>
        /// Initializes a new instance of the <see cref="CountAggregator"/> class.
        /// </summary>
        /// <param name="inputIndex">The <see cref="int"/></param>
        /// <param name="outputIndex">The <see cref="int"/></param>
        /// <param name="predicate">The <see cref="Predicate{object}"/></param>
        public CountAggregator(int inputIndex, int outputIndex, Predicate<object> predicate = null)
            : base(inputIndex, outputIndex)
        {
            this.predicate = predicate;
        }

        /// <summary>
        /// The Add
        /// </summary>
        /// <param name="row">The <see cref="IRow"/></param>
        public override void Add(ESRI.ArcGIS.Geodatabase.IRow row)
        {
            if (predicate != null)
            {
                object value = row.get_Value(this.InputRowIndex);
                if (predicate(value) == false)
                    return;
            }

            Value = ++count;
        }

        /// <summary>
        /// The Reset
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            count = 0;
        }

    }
}
