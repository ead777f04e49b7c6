/*
 * Wraps a geoprocessing parameter whose value may be an areal unit, a long or a double, and
 * exposes its number and units as properties that raise change notifications. Area reads and
 * writes the underlying GP value by testing its runtime type, and Value passes Area through the
 * Minimum check. AreaUnits works only when the value is an areal unit, and XtAreaUnits converts to
 * and from it through UnitConverter. Changes to the number, units or format also raise ValueAsText
 * and DisplayValue so text that depends on them refreshes.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtAreaParameter : XtBaseParameter<SoldeVikGPAreaUnitParameter>, IXtNumericParameter
    {
        #region Implementation of IXtNumericParameter

        private double _minimum;

        public double Minimum
        {
            get { return _minimum; }
            set
            {
                if (value == _minimum) return;
                _minimum = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Minimum);
            }
        }

        /// <summary>
        /// Starts at the largest double, so there is no effective upper bound until one is set.
        /// </summary>
        private double _maximum = Double.MaxValue;

        public double Maximum
        {
            get { return _maximum; }
            set
            {
                if (value == _maximum) return;
                _maximum = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Maximum);
            }
        }

        private double _interval = 1;

        public double Interval
        {
            get { return _interval; }
            set
            {
                if (_interval == value) return;
                _interval = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Interval);
            }
        }

        private string _numericFormat;

        public string NumericFormat
        {
            get { return _numericFormat; }
            set
            {
                if (_numericFormat == value) return;
                _numericFormat = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.NumericFormat);
                // The format feeds the text forms of the value, so those are announced as changed
                // too.
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public double? Value
        {
            get
            {
                double? value = Area;
                // The check is strictly greater: with Minimum 0, an Area of 0 comes back as null,
                // and so does a missing Area.
                if (value != null && value > Minimum) return value;
                return null;
            }
            set { Area = value; }
        }

        #endregion

        public double? Area
        {
            get
            {
                var gpValue = GpParameter.GpValue;
                if(gpValue == null || gpValue.IsEmpty()) return null;

                // The areal unit type is tested before long and double, and any other GP value
                // type gives null.
                var arealUnit = gpValue as IGPArealUnit;
                if(arealUnit != null) return arealUnit.Value;

                var gpLong = gpValue as IGPLong;
                if (gpLong != null) return gpLong.Value;

                var gpDouble = gpValue as IGPDouble;
                if (gpDouble != null) return gpDouble.Value;

                return null;
            }
            set
            {
                var gpValue = GpParameter.GpValue;
                if (gpValue == null) return;
                // Returns early only when the number is unchanged and the GP value is not empty;
                // an empty value with a null request still goes on to clear the parameter and
                // raise the notifications.
                if (Nullable.Equals(Area, value) && !gpValue.IsEmpty()) return;

                //If nulling the value then clear the GP value.
                bool hasValue = value != null;
                // A null request sets the parameter's value to null and leaves the held object
                // untouched; otherwise the same object is assigned back and then updated below.
                GpParameter.GpValue = hasValue ? gpValue : null;
                if (gpValue is IGPArealUnit)
                {
                    var arealValue = gpValue as IGPArealUnit;
                    if (hasValue) arealValue.Value = value.Value;
                }
                else if (gpValue is IGPDouble)
                {
                    var doubleValue = gpValue as IGPDouble;
                    if (hasValue) doubleValue.Value = value.Value;
                }
                else if (gpValue is IGPLong)
                {
                    var doubleValue = gpValue as IGPLong;
                    // The cast truncates toward zero, so 2.9 is stored as 2 and Area then reads
                    // back 2.
                    if (hasValue) doubleValue.Value = (int)value.Value;
                }
                OnPropertyChanged(PropertyNames.Area);
                OnPropertyChanged(PropertyNames.Value);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public esriAreaUnits AreaUnits
        {
            get
            {
                var gpValue = GpParameter.GpValue;
                // Long and double values carry no unit, so they report unknown units.
                if (gpValue == null || gpValue.IsEmpty() || !(gpValue is IGPArealUnit)) return esriAreaUnits.esriUnknownAreaUnits;
                return (gpValue as IGPArealUnit).Units;
            }
            set
            {
                var gpValue = GpParameter.GpValue;
                // Does nothing unless the value is an areal unit, so units cannot be set on a
                // plain number.
                if (gpValue == null || gpValue is IGPArealUnit == false) return;
                var arealUnits = gpValue as IGPArealUnit;
                if (arealUnits.Units == value) return;
                arealUnits.Units = value;
                // Assigns the changed object back to the parameter after its units are updated in
                // place.
                GpParameter.GpValue = gpValue;
                OnPropertyChanged(PropertyNames.AreaUnits);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public XtAreaUnits XtAreaUnits
        {
            get { return UnitConverter.ConvertToUnits(AreaUnits); }
            set
            {
                var esriAreaUnits = UnitConverter.ConvertToEsriUnits(value);
                // The AreaUnits setter raises its own notifications, and this adds the XtAreaUnits
                // one only when the converted units differ.
                if (AreaUnits != esriAreaUnits)
                {
                    AreaUnits = esriAreaUnits;
                    OnPropertyChanged(PropertyNames.XtAreaUnits);
                }
            }
        }

        #region Overrides of XtBaseParameter

        public override string DisplayValue
        {
            // A missing Area shows as 0, followed by the converted unit name and a looked-up
            // message.
            get { return Area.GetValueOrDefault() + " " + UnitConverter.GetName(XtAreaUnits) + StringLookup.GetMessage("", 63419); }
        }

        #endregion

        public static class PropertyNames
        {
            /// <summary>
            /// The names come from property expressions, so they follow the properties if those are
            /// renamed.
            /// </summary>
            public static readonly string Area = ReflectionUtils.GetPropertyName((XtAreaParameter p) => p.Area);
            public static readonly string AreaUnits = ReflectionUtils.GetPropertyName((XtAreaParameter p) => p.AreaUnits);
            public static readonly string XtAreaUnits = ReflectionUtils.GetPropertyName((XtAreaParameter p) => p.XtAreaUnits);
            /// <summary>
            /// Value reuses the shared numeric name so it matches the notifications raised for
            /// other numeric parameters.
            /// </summary>
            public static readonly string Value = ParameterPropertyNames.Numeric.Value;
        }

        /// <summary>
        /// The parameter defaults to required and input.
        /// </summary>
        public XtAreaParameter(string toolName, string paramName, XtParameterType paramType  = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input) 
            : base(toolName, paramName, paramType, paramDirection){}
    }
}
