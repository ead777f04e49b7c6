/*
 * Multiplies together every value that is a boxed double and skips the rest, such as ints, nulls
 * or UnsetValue. With no doubles the result is 1.0. ConvertBack always throws.
 */
using System;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
	public class MultiplyConverter : IMultiValueConverter
	{

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double result = 1.0;

			for (int i = 0; i < values.Length; i++)
				if (values[i] is double)
					result *= (double)values[i];

			return result;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new Exception("");
		}
	}
}
