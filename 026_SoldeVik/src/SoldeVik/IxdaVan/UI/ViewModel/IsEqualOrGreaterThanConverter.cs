/*
 * Compares a bound value numerically with the converter parameter and returns true when the value
 * is at least the parameter, for example 3 against "3" gives true.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class IsEqualOrGreaterThanConverter : IValueConverter
    {
        public static readonly IValueConverter Instance = new IsEqualOrGreaterThanConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture argument is ignored here, so a string value or parameter is parsed with
            // the current culture. Null or non-numeric input throws instead of returning false.
            var a = (double) System.Convert.ChangeType(value, TypeCode.Double);
            var b = (double) System.Convert.ChangeType(parameter, TypeCode.Double);

            return a >= b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
