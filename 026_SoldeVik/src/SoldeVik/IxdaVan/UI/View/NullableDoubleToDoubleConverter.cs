/*
 * Exposes a nullable double as a plain double for binding. Null, or any value that is not a
 * double, becomes 0.0. Converting back unboxes the value, which throws unless it is a boxed
 * double.
 */
using System;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    [ValueConversion(typeof(double?), typeof(double))]
    public class NullableDoubleToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double? dbl = value as double?;
            return dbl.HasValue ? dbl.Value : 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value;
        }
    }
}
