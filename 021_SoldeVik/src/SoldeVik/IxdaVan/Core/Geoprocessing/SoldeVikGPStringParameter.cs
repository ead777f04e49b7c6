using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Provides helper methods for dealing with string geoprocessing parameters.
    /// </summary>
    public sealed class SoldeVikGPStringParameter : SoldeVikGPParameterBase
    {
        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPStringParameter"/> class.</summary>
        public SoldeVikGPStringParameter()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPStringParameter"/> class.</summary>
        public SoldeVikGPStringParameter(string name, string displayName)
            : this(name, displayName, string.Empty)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPStringParameter"/> class.</summary>        
        public SoldeVikGPStringParameter(string name, string displayName, string value)
            : this(name, displayName, value, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPStringParameter"/> class.</summary>        
        public SoldeVikGPStringParameter(string name, string displayName, string value, esriGPParameterType type)
            : this(name, displayName, value, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        /// <summary>Initialises a new instance of the <see cref="SoldeVikGPStringParameter"/> class.</summary>        
        public SoldeVikGPStringParameter(string name, string displayName, string value, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            this.DataType = new GPStringTypeClass();
            this.GpValue = new GPStringClass();
            this.Value = value;
            this.ParameterType = type;
            this.Direction = direction;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get
            {
                return this.GpValue.GetAsText();
            }
            set
            {
                IGPValue gpValue = this.GpValue;
                gpValue.SetAsText(value);
                this.GpValue = gpValue;
            }
        }
    }
}
