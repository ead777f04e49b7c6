/*
 * Maps an XtGeometryType to the icon Visual held at the matching index of the VisualBrush array
 * passed as the parameter. Each of the five listed geometry types maps to the DataKind2 value of
 * the same name, whose integer value indexes the array, and any other type uses DataKind2.Layer. A
 * missing array yields UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using SoldeVik.IxdaVan.Core;
using DataKind2 = IxdaVan.DataKind2;

namespace SoldeVik.IxdaVan.UI.View
{
	[ValueConversion(typeof(XtGeometryType), typeof(Visual), ParameterType = typeof(VisualBrush[]))]
	public sealed class GeometryImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			VisualBrush[] vbs = parameter as VisualBrush[];
			// The unboxing cast runs before the parameter check, so value must be a boxed
			// XtGeometryType; null or any other type throws here.
			XtGeometryType gt = (XtGeometryType)value;

			if (vbs == null)
				return DependencyProperty.UnsetValue;

			DataKind2 index = DataKind2.Point;
			switch (gt)
			{
				case XtGeometryType.Point:
					{
						index = DataKind2.Point;
						break;
					}
				case XtGeometryType.Polyline:
					{
						index = DataKind2.Polyline;
						break;
					}
				case XtGeometryType.Polygon:
					{
						index = DataKind2.Polygon;
						break;
					}
				case XtGeometryType.Multipoint:
					{
						index = DataKind2.Multipoint;
						break;
					}
				case XtGeometryType.Multipatch:
					{
						index = DataKind2.Multipatch;
						break;
					}
				default:
					{
						index = DataKind2.Layer;
						break;
					}
			}

			// The array needs an element at every DataKind2 index chosen above, or this throws
			// IndexOutOfRangeException.
			return vbs[(int)index].Visual;
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
