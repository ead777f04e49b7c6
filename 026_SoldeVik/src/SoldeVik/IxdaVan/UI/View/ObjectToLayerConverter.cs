/*
 * Source-only converter: Convert leaves the target untouched, and ConvertBack yields the value as
 * IXtLayer, or null when it is not one.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.View
{
	public class ObjectToLayerConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value as IXtLayer;
		}
	}
}
