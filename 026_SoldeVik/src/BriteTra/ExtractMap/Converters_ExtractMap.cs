/*
 * WPF value converters for data binding, each standalone with no state shared between them. The
 * enum converter maps a bound value to a checked state and back, as radio buttons do. The
 * multi-value converter folds several booleans with AND or OR. The numeric converter compares a
 * number against the binding parameter. The spatial reference converter builds a two-line
 * descriptive label. Only the enum converter's ConvertBack returns a usable value.
 */
using ESRI.ArcGIS.Geometry;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BriteTra.Resources;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Being a DependencyObject lets BooleanParameter be set through a binding, not only as a
    /// constant.
    /// </summary>
    public class EnumToBooleanConverter : DependencyObject, IValueConverter
    {
        public EnumToBooleanConverter()
        {
            // Sets the local value explicitly even though the registered default is also true.
            this.BooleanParameter = true;
        }

        public bool BooleanParameter
        {
            get { return (bool)GetValue(BooleanParameterProperty); }
            set { SetValue(BooleanParameterProperty, value); }
        }

        protected static void BooleanParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            //Not needed
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: value Mode.A with parameter Mode.A gives true, but only while
            // BooleanParameter is true; when it is false, every value converts to false.
            return value.Equals(parameter) && this.BooleanParameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking returns UnsetValue, so nothing is written back to the source. Only
            // checking pushes the parameter back.
            if ((bool)value == true && this.BooleanParameter == true)
            {
                return parameter;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Registered with a default of true, matching the constructor.
        /// </summary>
        public static readonly DependencyProperty BooleanParameterProperty = DependencyProperty.Register("BooleanParameter", typeof(Boolean), typeof(EnumToBooleanConverter), new PropertyMetadata(true, new PropertyChangedCallback(BooleanParameterChanged)));
    }

    [System.Windows.Data.ValueConversion(typeof(ISpatialReference), typeof(string))]
    public class SpatialReferenceConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Builds "type label: kind: coordinate system label" and then, on a second line, the
            // name.
            var returnValue = Resource.SptialReferenceTypeLabel;
            // Get Type              
            if ((value as IProjectedCoordinateSystem != null))
            {
                returnValue += ": " + Resource.SptialReferenceProjectedTypeLabel;
            }
            else if ((value as IGeographicCoordinateSystem != null))
            {
                returnValue += ": " + Resource.SptialReferenceGeographicTypeLabel;
            }
            else
            {
                returnValue += ": " + Resource.SptialReferenceUnknownTypeLabel;
            }
            returnValue += ": " + Resource.SptialReferenceCoordinateSystemLabel;
            // Anything that is not an ISpatialReference still gets the unknown-type line, with no
            // name line.
            if (value is ISpatialReference)
            {
                returnValue += Environment.NewLine + Resource.SptialReferenceName + ": " + ((ISpatialReference)value).Name;
            }
            return returnValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class MultiValueBooleanConverter : IMultiValueConverter
    {
        private bool opposite;

        public MultiValueBooleanConverter()
        {
            this.Opposite = false;
        }

        public bool Opposite
        {
            get { return opposite; }
            set { opposite = value; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool returnValue = false;
            try
            {
                // An unrecognised keyword falls through to the OR branch via default.
                switch (((string)parameter).ToUpper())
                {
                    case "AND":
                        // Non-boolean entries are dropped first. {true, "x", false} under AND
                        // gives false, and an empty or all-non-boolean set gives true.
                        returnValue = values.Where(x => x is bool).Cast<bool>().Aggregate(true, (result, next) => result && next);
                        break;
                    default:
                    case "OR":
                        // The same filtering applies, and an empty set gives false.
                        returnValue = values.Where(x => x is bool).Cast<bool>().Aggregate(false, (result, next) => result || next);
                        break;
                }
            }
            catch { }
            // Opposite inverts whatever came out, including the false left by an exception.
            return (Opposite ? !returnValue : returnValue);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class NumericToBooleanConverter : IValueConverter
    {
        private string compareType;

        public string CompareType
        {
            get { return compareType; }
            set { compareType = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value of 5 with parameter "3" and CompareType "GTE" gives true. Any unrecognised
            // CompareType falls to exact equality.
            var returnValue = System.Convert.ToDouble(value);
            var paramValue = System.Convert.ToDouble(parameter);
            var compareType = this.CompareType.ToUpper();

            switch (compareType)
            {
                case "GREATERTHAN":
                    return returnValue > paramValue;
                case "GTE":
                    return returnValue >= paramValue;
                case "LESSTHAN":
                    return returnValue < paramValue;
                case "LTE":
                    return returnValue <= paramValue;
                case "NOTEQUAL":
                    return returnValue != paramValue;
                case "EQUAL":
                default:
                    return returnValue == paramValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
