/*
 * Looks up a vector icon resource for a data source in a multi-binding. values[0] must be the
 * FrameworkElement whose resource scope is searched, and values[1] is the item.
 * LayerToVectorIconConverter.GetResourceKey supplies the key, and a null key or a missing resource
 * yields null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace SoldeVik.IxdaVan.UI.View
{

	public sealed class DataSourceToVectorIconConverter : IMultiValueConverter
	{
		#region implementation

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			FrameworkElement uiElement = values[0] as FrameworkElement;
			if (uiElement == null)
				return Binding.DoNothing;

		  // This is only reached once values[0] is a FrameworkElement, so from here on values
		  // needs two entries.
		  object input1 = values[1];
		  if (input1 == null || input1 == DependencyProperty.UnsetValue) return null;


			string resKey = LayerToVectorIconConverter.GetResourceKey(input1);

			if (resKey == null)
				return null;

			return uiElement.TryFindResource(resKey);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

	}
}
