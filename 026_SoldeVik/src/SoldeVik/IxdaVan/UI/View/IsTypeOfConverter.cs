/*
 * Reports whether a bound value's exact runtime type equals the Type given as the converter
 * parameter. Subclasses do not match, and null always yields false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    internal sealed class IsTypeOfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.GetType().Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException(nameof(ConvertBack));
        }
    }
}
