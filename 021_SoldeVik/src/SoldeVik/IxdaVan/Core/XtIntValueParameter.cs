namespace SoldeVik.IxdaVan.Core
{
    using System;

    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Geoprocessing;

    /// <summary>
    /// An parameter value for integer numbers.
    /// </summary>
    public class XtIntValueParameter : XtBaseParameter<SoldeVikGPInt32Parameter>, IXtNumericParameter
    {
        #region Fields

        private double _minimum;
        private double _maximum = Int32.MaxValue;
        private double _interval = 1d;
        private string _format;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XtIntValueParameter"/> class.
        /// </summary>
        /// <param name="toolName">
        /// The tool name.
        /// </param>
        /// <param name="paramName">
        /// The parameter name.
        /// </param>
        /// <param name="paramType">
        /// The parameter type.
        /// </param>
        /// <param name="paramDirection">
        /// The parameter direction.
        /// </param>
        public XtIntValueParameter(
            string toolName,
            string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input) : base(toolName, paramName, paramType, paramDirection)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the minimum value for a number range parameter.
        /// </summary>
        public double Minimum
        {
            get
            {
                return _minimum;
            }

            set
            {
                if (value == _minimum)
                {
                    return;
                }

                _minimum = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Minimum);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for a number range parameter.
        /// </summary>
        public double Maximum
        {
            get
            {
                return _maximum;
            }

            set
            {
                if (value == _maximum)
                {
                    return;
                }

                _maximum = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Maximum);
            }
        }

        /// <summary>
        /// Gets or sets the interval/step sizefor a number range parameter.
        /// </summary>
        public double Interval
        {
            get
            {
                return _interval;
            }

            set
            {
                if (_interval == value)
                {
                    return;
                }

                _interval = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Interval);
            }
        }

        /// <summary>
        /// Gets or sets the number format, for example #,###.################
        /// </summary>
        public string NumericFormat
        {
            get
            {
                return _format;
            }

            set
            {
                if (_format == value)
                {
                    return;
                }

                _format = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.NumericFormat);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public double? Value
        {
            get
            {
                IGPValue gpValue = GpParameter.GpValue;
                if (gpValue == null || gpValue.IsEmpty())
                {
                    return null;
                }

                return ((IGPLong)gpValue).Value;
            }

            set
            {
                IGPValue gpValue = GpParameter.GpValue;
                if (gpValue == null || ((IGPLong)gpValue).Value == value &&
                    gpValue.IsEmpty() == false)
                {
                    return;
                }

                if (value.HasValue)
                {
                    ((IGPLong)gpValue).Value = Convert.ToInt32(value.Value);
                    GpParameter.GpValue = gpValue;
                }
                else
                {
                    GpParameter.GpValue = null;
                }

                OnPropertyChanged(ParameterPropertyNames.Numeric.Value);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }
        #endregion Public Properties
    }
}
