/*
 * One-way WPF converter that multiplies the bound value by the converter parameter. Both are
 * parsed as doubles with invariant culture and NumberStyles.Any, so "2.5" with parameter "4" gives
 * 10.0. A null value passes through, and if either value fails to parse, the original value is
 * returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class DoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }
            double numericValue;
            if (double.TryParse(System.Convert.ToString(value), NumberStyles.Any, CultureInfo.InvariantCulture, out numericValue) &&
                double.TryParse(System.Convert.ToString(parameter), NumberStyles.Any, CultureInfo.InvariantCulture, out var factorValue))
            {
                return numericValue * factorValue;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
