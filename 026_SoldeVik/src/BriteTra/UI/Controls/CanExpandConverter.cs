/*
 * Converts a bool into a WPF Visibility for bindings. True gives Visible and false gives Hidden,
 * which keeps the element's layout space instead of collapsing it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BriteTra.UI.Controls
{
	internal class CanExpandConverter : IValueConverter
	{
		public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			return (bool)o ? Visibility.Visible : Visibility.Hidden;
		}

		public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
