/*
 * Turns an enum value into an icon for a multi-binding. The first bound value is the element used
 * for the resource lookup and the second is the enum. A key derived from the enum's type and value
 * is resolved through that element's resource scope.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.View
{
    public class EnumToIconMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var frameworkElement = values[0] as FrameworkElement;
            if (frameworkElement == null)
                return Binding.DoNothing;
            
            var enumValue = values[1] as Enum;
            if (enumValue == null)
                return Binding.DoNothing;

            // A null or empty key returns DoNothing, so the target keeps its current value.
            // TryFindResource returns null when the key is not found in scope.
            var key = SoldeVik.Utils.Configurator.Utils.GetEnumIconResourceKey(enumValue.GetType(), enumValue);
            return string.IsNullOrEmpty(key) ? Binding.DoNothing : frameworkElement.TryFindResource(key);
        }

        public object[] ConvertBack(
            object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns one DoNothing per target type, so no source is ever updated.
            return Enumerable.Range(0, targetTypes.Length).Select(x => Binding.DoNothing).ToArray();
        }
    }
}
