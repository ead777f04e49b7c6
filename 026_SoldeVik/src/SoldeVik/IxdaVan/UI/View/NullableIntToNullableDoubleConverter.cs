/*
 * Converts between nullable int and nullable double in both directions, passing null through.
 * Convert widens a boxed int exactly. ConvertBack casts a double to int, truncating toward zero
 * without clamping, so 2.7 gives 2. Other input yields Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
	public sealed class NullableIntToNullableDoubleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			if (value is int)
			{
				int? temp = (int)value;
				return (double?)temp;
			}
			return Binding.DoNothing;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			double? temp = value as double?;
			if (temp.HasValue)
				return (int)temp.Value;

			return Binding.DoNothing;
		}
	}
}
