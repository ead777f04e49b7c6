/*
 * Shows an element only when the bound mode equals the converter parameter, returning Visible on a
 * match and Collapsed otherwise. Both must be boxed MessageViewMode values, since unboxing
 * anything else throws. It converts one way only.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(MessageViewMode), typeof(Visibility))]
    public sealed class ViewModeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (MessageViewMode)value == (MessageViewMode)parameter ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
