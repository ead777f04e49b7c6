/*
 * Turns an integer nesting level into a left-only margin of 19 units per level, so level 0 gives
 * no indent and level 2 gives a left margin of 38.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BriteTra.UI.Controls
{
	internal class LevelToIndentConverter : IValueConverter
	{
		public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			return new Thickness((int)o * 19, 0.0, 0.0, 0.0);
		}

		public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
