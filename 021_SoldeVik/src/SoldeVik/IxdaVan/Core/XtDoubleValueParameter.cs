/*
 * Numeric parameter that reads and writes a double GP value as a nullable double. It keeps
 * minimum, maximum, step interval and display format in its own fields, not on the GP parameter,
 * and raises a notification from each setter only when the value actually changes. An empty or
 * missing GP value reads back as null.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    public class XtDoubleValueParameter : XtBaseParameter<SoldeVikGPDoubleParameter>, IXtNumericParameter
    {
        private double _minimum;
        /// <summary>
        /// Defaults give a range of 0 to double.MaxValue with step 1; Value itself does not enforce
        /// this range.
        /// </summary>
        private double _maximum = double.MaxValue;
        private double _interval = 1d;
        private string _numericFormat;

        public XtDoubleValueParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        { }

        public double Minimum
        {
            get { return _minimum; }
            set
            {
                // The equality check suppresses redundant notifications; NaN never equals itself,
                // so setting NaN always notifies.
                if (value == _minimum)
                    return;

                _minimum = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Minimum);
            }
        }

        public double Maximum
        {
            get { return _maximum; }
            set
            {
                if (value == _maximum)
                    return;

                _maximum = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Maximum);
            }
        }

        public double Interval
        {
            get { return _interval; }
            set
            {
                if (_interval == value)
                    return;

                _interval = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.Interval);
            }
        }

        public string NumericFormat
        {
            get { return _numericFormat; }
            set
            {
                // ValueAsText and DisplayValue are raised as well so views that format the value
                // with this format re-read it.
                if (_numericFormat == value)
                    return;

                _numericFormat = value;
                OnPropertyChanged(ParameterPropertyNames.Numeric.NumericFormat);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public double? Value
        {
            get
            {
                var val = (IGPValue)GpParameter.GpValue;
                // An empty GP double returns null, not its stored number.
                return val == null || val.IsEmpty() ? null : (double?)((IGPDouble)val).Value;
            }
            set
            {
                var val = (IGPValue)GpParameter.GpValue;
                // With no value object there is nothing to write to, so the assignment is ignored
                // without notification.
                if (val == null)
                    return;

                var gpVal = (IGPDouble)val;
                // The write is skipped only when the number matches and the value is non-empty; an
                // empty value holding 0 that is set to 0 is still written, which makes it
                // non-empty.
                if (Equals(gpVal.Value, value) && !val.IsEmpty())
                    return;

                // A number is written into the existing IGPDouble and then assigned back; null
                // replaces GpValue with null instead of an empty double.
                if (value != null)
                {
                    gpVal.Value = value.Value;
                    GpParameter.GpValue = val;
                }
                else
                    GpParameter.GpValue = null;

                OnPropertyChanged(ParameterPropertyNames.Numeric.Value);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }
    }
}
