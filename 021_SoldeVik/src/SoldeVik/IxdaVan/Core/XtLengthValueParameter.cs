namespace SoldeVik.IxdaVan.Core
{
    using System;
    using System.Linq.Expressions;

    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;

    using SoldeVik.Utils.AL;
    using SoldeVik.Utils.Configurator;
    using SoldeVik.IxdaVan.Core.Geoprocessing;

    /// <summary>
    /// An parameter value for length measurements and units.
    /// </summary>
    public class XtLengthValueParameter : XtBaseParameter<SoldeVikGPLinearUnitParameter>, IXtNumericParameter
    {
        #region Static Fields

        /// <summary>
        /// The property names.
        /// </summary>
        public static class PropertyNames
        {
            #region Static Fields

            /// <summary>
            /// Property name for property <see cref="XtLengthValueParameter.Units"/>.
            /// </summary>
            public static readonly string Units = ReflectionUtils.GetPropertyName<XtLengthValueParameter, esriUnits>(
                x => x.Units);

            /// <summary>
            /// Property name for property <see cref="XtLengthValueParameter.XtUnits"/>.
            /// </summary>
            public static readonly string XtUnits = ReflectionUtils.GetPropertyName<XtLengthValueParameter, Units>(
                x => x.XtUnits);

            /// <summary>
            /// Property name of <see cref="XtLengthValueParameter.Length"/>.
            /// </summary>
            public static readonly string Length =
                ReflectionUtils.GetPropertyName<XtLengthValueParameter, double?>(x => x.Length);

            /// <summary>
            /// Property name of <see cref="XtLengthValueParameter.Value"/>.
            /// </summary>
            public static readonly string Value = ParameterPropertyNames.Numeric.Value;

            #endregion
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Initializes a new instance of the <see cref="XtLengthValueParameter"/> class.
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
        public XtLengthValueParameter(
            string toolName,
            string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input) : base(toolName, paramName, paramType, paramDirection)
        {
        }

        /// <summary>
        /// Gets or sets the length value.
        ///  Returns the value in the <see cref="Units"/> specified in the parameter.
        /// </summary>
        public double? Length
        {
            get
            {
                // ArcGIS linear unit parameters can be represented as Double or Long values
                IGPValue gpVal = GpParameter.GpValue;
                if (gpVal == null || gpVal.IsEmpty())
                {
                    return null;
                }

                // Handle IGPLinearUnit values
                var linearUnitValue = gpVal as IGPLinearUnit;
                if (linearUnitValue != null)
                {
                    return linearUnitValue.Value;
                }

                // Handle long and double values
                var longVal = gpVal as IGPLong;
                if (longVal != null)
                {
                    return longVal.Value;
                }

                var doubleVal = gpVal as IGPDouble;
                if (doubleVal != null)
                {
                    return doubleVal.Value;
                }

                return null;
            }

            set
            {
                // ArcGIS linear unit parameters can be represented as Double or Long values
                IGPValue gpVal = GpParameter.GpValue;
                if (gpVal == null || Nullable.Equals(Length, value) && gpVal.IsEmpty() == false)
                {
                    return;
                }

                // Enable a value to be removed
                bool hasValue = value.HasValue;
                GpParameter.GpValue = hasValue ? gpVal : null;

                // Handle IGPLinearUnit values
                if (gpVal is IGPLinearUnit)
                {
                    var lu = gpVal as IGPLinearUnit;
                    if (hasValue)
                    {
                        lu.Value = value.Value;
                    }
                }
                else if (gpVal is IGPDouble)
                {
                    // Handle double values
                    var doubleVal = gpVal as IGPDouble;
                    if (hasValue)
                    {
                        doubleVal.Value = value.Value;
                    }
                }
                else if (gpVal is IGPLong)
                {
                    var longVal = gpVal as IGPLong;
                    if (hasValue)
                    {
                        longVal.Value = (int)value.Value;
                    }
                }

                OnPropertyChanged(PropertyNames.Length);
                OnPropertyChanged(ParameterPropertyNames.Numeric.Value);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        /// <summary>
        /// Gets or sets the measurement units for the parameter.
        ///  Returns (0) if there are no units in this parameter.
        /// Sets this parameter to the specified <see cref="esriUnits"/>
        /// </summary>
        /// <example>
        /// <code>
        /// MyParam.Units = esriUnits.esriFeet;
        /// </code>
        /// </example>
        public esriUnits Units
        {
            get
            {
                IGPValue gpVal = GpParameter.GpValue;
                if (gpVal == null || gpVal.IsEmpty() || gpVal is IGPLinearUnit == false)
                {
                    return esriUnits.esriUnknownUnits;
                }

                return ((IGPLinearUnit)gpVal).Units;
            }

            set
            {
                // ArcGIS linear unit parameters can only be represented as Linear Unit values
                IGPValue gpVal = GpParameter.GpValue;
                if (gpVal == null || gpVal is IGPLinearUnit == false)
                {
                    return;
                }

                var lu = (IGPLinearUnit)gpVal;
                if (lu.Units == value)
                {
                    return; // There is nothing to do
                }

                lu.Units = value;
                GpParameter.GpValue = gpVal;

                OnPropertyChanged(PropertyNames.Units);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        /// <summary>
        /// Gets or sets the units via the <see cref="SoldeVik.Utils.AL.Units"/> enum.
        /// </summary>
        public Units XtUnits
        {
            get
            {
                return UnitConverter.ConvertToUnits(Units);
            }

            set
            {
                var esriUnits = UnitConverter.ConvertToEsriUnits(value);
                if (Units != esriUnits)
                {
                    Units = esriUnits;
                    OnPropertyChanged(PropertyNames.XtUnits);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The display value.
        /// </summary>
        public override string DisplayValue
        {
            get
            {
                return (Length ?? 0) + global::IxdaVan.StringLookup.GetMessage("", 61450) + UnitConverter.GetName(XtUnits) +
                       global::IxdaVan.StringLookup.GetMessage("", 63419);
            }
        }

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
        #endregion

        private double _minimum;
        private double _maximum = double.MaxValue;
        private double _interval = 1d;
        private string _format;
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
        /// Gets or sets the value of the parameter
        /// </summary>
        public double? Value
        {
            get
            {
                double? length = Length;
                if (length < Minimum || length > Maximum || length == null)
                {
                    return null;
                }

                return length;
            }

            set
            {
                if (value.HasValue == false)
                {
                    Units = esriUnits.esriUnknownUnits;
                }

                Length = value;
            }
        }
    }
}
