/*
 * Value converter that formats values and parses text using the invariant culture, so the decimal
 * separator is a dot whatever the UI culture is.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteTra.MxdInfo
{
    public class DoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double newValue;
            // Accepts only strings in float notation such as "1.5e3"; anything else, including
            // null or a non-string value, throws.
            if (double.TryParse(value as string, NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
                return newValue;
            throw new NotSupportedException(IxdaVan.StringLookup.Decrypt("", 59889));
        }
    }
}
