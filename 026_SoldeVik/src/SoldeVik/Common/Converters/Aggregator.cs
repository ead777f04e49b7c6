namespace SoldeVik.Common.Converters
{
    using ESRI.ArcGIS.Geodatabase;

    /// <summary>
    /// Defines the <see cref="Aggregator" />
    /// </summary>
    public abstract class Aggregator
    {
        /// <summary>
        /// Defines the input row index
        /// </summary>
        private readonly int inputRowIndex;

        /// <summary>
        /// Defines the output row index
        /// </summary>
        private readonly int outputRowIndex;

        /// <summary>
        /// Defines the aggregated value
        /// </summary>
        private object value;

        /// <summary>
        /// The Add
        /// </summary>
        /// <param name="row">The <see cref="IRow"/></param>
        public abstract void Add(IRow row);

        /// <summary>
        /// Gets the InputRowIndex
        /// </summary>
        public int InputRowIndex
        {
            get { return inputRowIndex; }
        }

        /// <summary>
        /// Gets the OutputRowIndex
        /// </summary>
        public int OutputRowIndex
        {
            get { return outputRowIndex; }
        }

        /// <summary>
        /// Gets or sets the Value
        /// </summary>
        public object Value
        {
            get { return value; }
            protected set { this.value = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Aggregator"/> class.
        /// </summary>
        /// <param name="inputIndex">The <see cref="int"/></param>
        /// <param name="outputIndex">The <see cref="int"/></param>
        protected Aggregator(int inputIndex, int outputIndex)
        {
            inputRowIndex = inputIndex;
            outputRowIndex = outputIndex;
        }

        /// <summary>
        /// The Reset
        /// </summary>
        public virtual void Reset()
        {
            Value = null;
        }
    }
}
