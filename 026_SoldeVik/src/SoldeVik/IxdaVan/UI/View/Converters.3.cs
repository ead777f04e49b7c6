/*
 * Turns an enum value into a bool that tells whether it contains the enum given as
 * ConverterParameter, for one-way bindings such as checkboxes over a flags property.
 * ConvertInternal holds the test and is shared with the inverse converter. The inverse negates the
 * bool result but passes Binding.DoNothing through unchanged. Both ConvertBack methods return
 * Binding.DoNothing, so the source is never written.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.View
{
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class FlagsEnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertInternal(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        /// <summary>
        /// A null or non-enum value leaves the target untouched, while a missing or non-enum
        /// parameter gives false.
        /// </summary>
        internal static object ConvertInternal(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            var type = value.GetType();
            if (!type.IsEnum)
            {
                return Binding.DoNothing;
            }

            if (parameter == null || !parameter.GetType().IsEnum)
            {
                return false;
            }

            // Both sides are converted to the value's underlying type, so members with equal
            // numbers compare equal through Equals.
            var svalue = System.Convert.ChangeType(value, Enum.GetUnderlyingType(type));
            var uparameter = System.Convert.ChangeType(parameter, Enum.GetUnderlyingType(type));

            if (Equals(svalue, uparameter))
            {
                return true;
            }

            // HasFlag with a zero parameter is true for any value, so zero matches only by the
            // exact equality above: value 3 with parameter 0 gives false, and value 3 with
            // parameter 2 gives true.
            if ((int) svalue == 0 || (int) uparameter == 0)
            {
                return false;
            }

            return ((Enum) value).HasFlag((Enum) parameter);
        }
    }

    [ValueConversion(typeof(Enum), typeof(bool))]
    public class InverseFlagsEnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Handle the underlying FlagsEnumToBooleanConverter and if it's not handled pass the value back
            var result = FlagsEnumToBooleanConverter.ConvertInternal(value, targetType, parameter, culture);
            if (result == Binding.DoNothing ||
                result == DependencyProperty.UnsetValue)
            {
                return result;
            }

            return !(bool) result;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
