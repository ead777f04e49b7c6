/*
 * Formats a bound scale value for display by converting it to double and passing it to
 * XtMapScaleManagerTool.ScaleToString; only one direction is supported.
 */
using System;
using System.Windows.Data;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class ScaleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return XtMapScaleManagerTool.ScaleToString(System.Convert.ToDouble(value));
            }
            catch
            {
                // Any failure, such as a non-numeric string, leaves the binding target unchanged.
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
