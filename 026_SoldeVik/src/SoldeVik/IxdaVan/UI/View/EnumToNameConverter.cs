/*
 * Turns an enum value into its display name by passing its runtime type and value to
 * Utils.GetEnumName. Null or non-enum input yields UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SoldeVik.Utils.Configurator;


namespace SoldeVik.IxdaVan.UI.View
{

	public sealed class EnumToNameConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null || !value.GetType().IsEnum)
				return DependencyProperty.UnsetValue;

			Enum e = (Enum)value;
			// Uses value.GetType() rather than targetType, so one instance serves any enum type.
			return global::SoldeVik.Utils.Configurator.Utils.GetEnumName(value.GetType(), e);
		}


		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
