/*
 * Converts a nullable double back to int. Values beyond the int range clamp to int.MaxValue or
 * int.MinValue, and others truncate toward zero, so 3.9 gives 3 and -3.9 gives -3. Null or
 * non-double input yields Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
	public sealed partial class IntToNullableDoubleConverter : IValueConverter
	{
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is double?)
			{
				double? temp = (double?)value;
				if (temp.HasValue)
				{
					double doubleTemp = temp.Value;
					if (doubleTemp > int.MaxValue)
						return int.MaxValue;
					else if (doubleTemp < int.MinValue)
						return int.MinValue;
					else
						return (int)doubleTemp;
				}
			}
			return Binding.DoNothing;
		}
	}
}
