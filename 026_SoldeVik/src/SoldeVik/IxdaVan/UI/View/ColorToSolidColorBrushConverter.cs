/*
 * Holds the ConvertBack half of this converter, which throws NotImplementedException, so bindings
 * must not write back through it.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
	public sealed partial class ColorToSolidColorBrushConverter : IValueConverter
	{
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
