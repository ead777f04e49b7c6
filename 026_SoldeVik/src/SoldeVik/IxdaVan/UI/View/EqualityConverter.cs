/*
 * Returns true when every bound value equals the first under static object.Equals, which treats
 * two nulls as equal. A boxed 1 and 1.0 differ because their types differ. A single value gives
 * true, and none gives Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
	public sealed class EqualityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length == 0)
				return Binding.DoNothing;

			object firstValue = values[0];

			return values.Skip(1).All(item => Equals(item, firstValue));
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
