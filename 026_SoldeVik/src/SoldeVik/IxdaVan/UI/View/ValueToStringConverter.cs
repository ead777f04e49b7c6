/*
 * Formats bound values as text: enums go through the configurator's GetEnumName, and everything
 * else through culture-aware Convert.ToString.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class ValueToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is returned unchanged instead of being formatted.
            if (value == null)
            {
                return value;
            }

            if(value.GetType().IsEnum)
            {
                return SoldeVik.Utils.Configurator.Utils.GetEnumName(value.GetType(), (Enum)value);
            }
            
            // The binding culture governs number and date formatting here, and reverse conversion
            // is unsupported.
            return System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
