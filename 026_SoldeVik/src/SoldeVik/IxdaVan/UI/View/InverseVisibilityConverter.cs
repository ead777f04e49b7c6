/*
 * Visibility-to-Visibility converter whose reverse direction is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    [ValueConversion(typeof(Visibility), typeof(Visibility))]
    public partial class InverseVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Throws, so only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
