namespace IxdaVan
{
    using System;

    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.Common.Converters;

    /// <summary>
    /// Defines the <see cref="SumAggregator" />
    /// </summary>
    internal class SumAggregator : Aggregator
    {
        /// <summary>
        /// Defines the running sum
        /// </summary>
        private double sum;

        /// <summary>
        /// Initializes a new instance of the <see cref="SumAggregator"/> class.
        /// </summary>
        /// <param name="inputIndex">The <see cref="int"/></param>
        /// <param name="outputIndex">The <see cref="int"/></param>
        public SumAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
        {
        }

        /// <summary>
        /// The Add
        /// </summary>
        /// <param name="row">The <see cref="IRow"/></param>
        public override void Add(ESRI.ArcGIS.Geodatabase.IRow row)
        {
            object value = row.get_Value(this.InputRowIndex);
            if (value != null && !Convert.IsDBNull(value))
            {
                this.Value = (sum += Convert.ToDouble(value));
            }
        }

        /// <summary>
        /// The Reset
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            sum = 0;
        }
    }
}
