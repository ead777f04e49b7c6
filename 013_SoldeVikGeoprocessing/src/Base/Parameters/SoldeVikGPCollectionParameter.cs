namespace SoldeVik.Geoprocessing.Base.Parameters
{
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;

    /// <summary>
    /// Provides access to the X, TOOLS PRO model parameter pattern for creating Field Sets, 
    /// populated by the browse button with Coded Values.
    /// </summary>
    public sealed class SoldeVikGPCollectionParameter : SoldeVikGPParameterBase
    {
        #region Constructors

        /// <summary>
        /// Instantiates a new instance of the SoldeVikGPCollectionParameter class.
        /// </summary>
        /// <param name="name">The internal parameter name.</param>
        /// <param name="displayName">The external parameter name.</param>
        public SoldeVikGPCollectionParameter(string name, string displayName)
            : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        /// <summary>
        /// Instantiates a new instance of the SoldeVikGPCollectionParameter class.
        /// </summary>
        /// <param name="name">The internal parameter name.</param>
        /// <param name="displayName">The external parameter name.</param>
        /// <param name="type">The type of parameter.</param>
        public SoldeVikGPCollectionParameter(string name, string displayName, esriGPParameterType type)
            : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        /// <summary>
        /// Instantiates a new instance of the SoldeVikGPCollectionParameter class.
        /// </summary>
        /// <param name="name">The internal parameter name.</param>
        /// <param name="displayName">The external parameter name.</param>
        /// <param name="type">The type of parameter.</param>
        /// <param name="direction">The direction of the parameter (output/input).</param>
        public SoldeVikGPCollectionParameter(
            string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            // The coded value domain holds the list of choices. Count, AddValue, RemoveValue and
            // Clear all cast GpParameter.Domain to IGPCodedValueDomain, and those casts fail if it
            // is anything else.
            this.Domain = new GPCodedValueDomainClass();
            this.DataType = new GPStringTypeClass();
            this.GpValue = new GPStringClass();

            this.ParameterType = type;
            this.Direction = direction;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a <see cref="System.Int32">System.Int32</see> value representing the number of values in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                // Counts the choices offered, not the selected value.
                return ((IGPCodedValueDomain)this.GpParameter.Domain).CodeCount;
            }
        }

        /// <summary>
        /// Gets or sets the value of the collection element.
        /// </summary>
        public string Value
        {
            get
            {
                // This is the selected text, separate from the list of choices held in the domain.
                return this.GpValue.GetAsText(); 
            }

            set
            { 
                this.GpValue.SetAsText(value); 
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the specified value to the collection.
        /// </summary>
        /// <param name="name">The name of the value.</param>
        /// <param name="value">The value to add to the collection.</param>
        public void AddValue(string name, string value)
        {
            // The value becomes the stored code and name becomes its display name.
            IGPString field = new GPStringClass {
                Value = value
            };

            this.AddValue(name, field);
        }

        /// <summary>
        /// Adds the specified value to the collection.
        /// </summary>
        /// <param name="name">The name of the value.</param>
        /// <param name="value">The <see cref="ESRI.ArcGIS.Geoprocessing.IGPString">IGPString</see> value to add to the collection.</param>
        public void AddValue(string name, IGPString value)
        {
            ((IGPCodedValueDomain)this.GpParameter.Domain).AddCode((IGPValue)value, name);
        }

        /// <summary>
        /// Removes the specified value from the collection.
        /// </summary>
        /// <param name="value">The value to remove from the collection.</param>
        public void RemoveValue(string value)
        {
            // Removal looks the code up by value, so a fresh GPString carries the text. The
            // display name plays no part.
            IGPString gpValue = new GPStringClass {
                Value = value
            };

            ((IGPCodedValueDomain)this.GpParameter.Domain).DeleteCode((IGPValue)gpValue);
        }


        /// <summary>
        /// Removes the specified value from the collection.
        /// </summary>
        /// <param name="value">The <see cref="ESRI.ArcGIS.Geoprocessing.IGPString">IGPString</see> value to remove from the collection.</param>
        public void RemoveValue(IGPString value)
        {
            ((IGPCodedValueDomain)this.GpParameter.Domain).DeleteCode((IGPValue)value);
        }

        /// <summary>
        /// Clears all the values from the code domain.
        /// </summary>
        public void Clear()
        {
            ((IGPCodedValueDomain)this.GpParameter.Domain).Empty();
        }

        #endregion
    }
}
