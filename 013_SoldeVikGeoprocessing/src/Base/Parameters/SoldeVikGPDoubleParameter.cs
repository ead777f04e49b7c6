namespace SoldeVik.Geoprocessing.Base.Parameters
{
    #region References

    using System;

    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;

    using SoldeVik.Geoprocessing.Properties;

    #endregion

    /// <summary>
    /// Provides access to the IxdaVan model parameter pattern for creating 
    /// Double values, populated with a range.
    /// </summary>
    public sealed class SoldeVikGPDoubleParameter : SoldeVikGPParameterBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SoldeVikGPDoubleParameter class.
        /// </summary>
        /// <param name="name">The internal name of the parameter</param>
        /// <param name="displayName">The outward displayed name of the parameter on a tool.</param>
        public SoldeVikGPDoubleParameter(string name, string displayName)
            : base(name, displayName)
        {
            this.InitializeGeoprocessingTypes();
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVikGPDoubleParameter class, 
        /// setting an initial value.
        /// </summary>
        /// <param name="name">The internal name of the parameter</param>
        /// <param name="displayName">The outward displayed name of the parameter on a tool.</param>
        /// <param name="value">The initial value.</param>
        public SoldeVikGPDoubleParameter(string name, string displayName, double value)
            : base(name, displayName)
        {
            this.InitializeGeoprocessingTypes();
            this.Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVikGPDoubleParameter class, 
        /// setting a minimum and maximum value. The minimum value becomes 
        /// the initial value.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown when the minimum value is greater than the maximum value.
        /// </exception>
        /// <param name="name">The internal name of the parameter</param>
        /// <param name="displayName">The outward displayed name of the parameter on a tool.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        public SoldeVikGPDoubleParameter(string name, string displayName, double min, double max)
            : base(name, displayName)
        {
            // Checked before any type is set. Equal min and max pass.
            if (min > max)
            {
                throw new ArgumentOutOfRangeException(Resources.SoldeVikGP_Param_Double_MinLessThanMax);
            }

            this.InitializeGeoprocessingTypes();
            // Min is exclusive and max inclusive here: for 0 and 10, 10 is accepted and 0 is not.
            this.Domain = this.GetDomainFor(min, max, false, false, true);
            this.Value = min;
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVikGPDoubleParameter class, 
        /// setting a minimum value, with inclusion inticator.
        /// </summary>
        /// <param name="name">The internal name of the parameter</param>
        /// <param name="displayName">The outward displayed name of the parameter on a tool.</param>
        /// <param name="allowEmpty">Indicates whether or not the value can be null or empty.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="minInclusive">
        /// Indicates whether or not the minimum value is considered Inclusive, as opposed to Exclusive.
        /// </param>
        public SoldeVikGPDoubleParameter(string name, string displayName, bool allowEmpty, double min, bool minInclusive)
            : base(name, displayName)
        {
            this.InitializeGeoprocessingTypes();
            // The high limit is double.MaxValue and exclusive, so in practice only min restricts
            // the value.
            this.Domain = this.GetDomainFor(min, double.MaxValue, allowEmpty, minInclusive, false);
            this.Value = min;
        }

        /// <summary>
        /// Initializes a new instance of the SoldeVikGPDoubleParameter class, setting 
        /// a minimum and maximum value, with inclusion indicators. The minimum value becomes the 
        /// initial value.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown when the minimum value is greater than the maximum value.
        /// </exception>
        /// <param name="name">The internal name of the parameter</param>
        /// <param name="displayName">The outward displayed name of the parameter on a tool.</param>
        /// <param name="allowEmpty">Indicates whether or not the value can be null or empty.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <param name="minInclusive">
        /// Indicates whether or not the minimum value is considered Inclusive, as opposed to Exclusive.
        /// </param>
        public SoldeVikGPDoubleParameter(
            string name, string displayName, bool allowEmpty, double min, double max, bool minInclusive)
            : base(name, displayName)
        {
            // Checked before any type is set. Equal min and max pass.
            if (min > max)
            {
                throw new ArgumentOutOfRangeException(Resources.SoldeVikGP_Param_Double_MinLessThanMax);
            }

            this.InitializeGeoprocessingTypes();
            // The high end is always inclusive, and the low end follows minInclusive. For 1 and 5
            // with minInclusive false, 5 is accepted and 1 is not.
            this.Domain = this.GetDomainFor(min, max, allowEmpty, minInclusive, true);
            this.Value = min;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the DoubleValue of the parameter.
        /// </summary>
        public double Value
        {
            get
            { 
                // The cast relies on GpValue being the GPDouble set by
                // InitializeGeoprocessingTypes.
                return ((IGPDouble)this.GpValue).Value;
            }

            set
            { 
                ((IGPDouble)this.GpValue).Value = value;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Every constructor must call this before setting Value or Domain, because Value casts
        /// GpValue to IGPDouble.
        /// </summary>
        private void InitializeGeoprocessingTypes()
        {
            this.DataType = new GPDoubleTypeClass();
            this.GpValue = new GPDoubleClass();
        }

        /// <summary>
        /// Builds the numeric range check. allowEmpty decides whether an empty value passes it.
        /// </summary>
        private IGPDomain GetDomainFor(
            double min, double max, bool allowEmpty, bool minInclusive, bool maxInclusive)
        {
            IGPNumericDomain domain = new GPNumericDomainClass {
                AllowEmpty = allowEmpty
            };

            domain.LowLimit = min;
            domain.LowLimitInclusive = minInclusive;
            // SetHighLimit takes the inclusive flag first, then the limit.
            domain.SetHighLimit(maxInclusive, max);

            return (IGPDomain)domain;
        }

        #endregion
    }
}
