/*
 * Picks the icon Visual for an ActiveLayer from the VisualBrush array passed as the converter
 * parameter. Raster catalog layers take the brush at index 5. Any other layer has its GeometryType
 * mapped to the DataKind2 value of the same name, whose integer value indexes the array, and
 * geometry types outside the five listed fall back to DataKind2.Layer. A missing array or a value
 * that is not an ActiveLayer yields UnsetValue.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using DataKind2 = IxdaVan.DataKind2;

namespace SoldeVik.IxdaVan.UI.View
{

	[ValueConversion(typeof(ActiveLayer), typeof(Visual), ParameterType = typeof(VisualBrush[]))]
	public sealed class ActiveLayerToImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			VisualBrush[] vbs = parameter as VisualBrush[];
			ActiveLayer al = value as ActiveLayer;
			
			if (vbs == null || al==null)
				return DependencyProperty.UnsetValue;

			if (al.IsRasterCatalogLayer == true)
				return vbs[5].Visual;
			

			DataKind2 index;

			switch (al.GeometryType)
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

			// The array needs an element at every DataKind2 index used above, or this throws
			// IndexOutOfRangeException.
			return vbs[(int)index].Visual;
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
