/*
 * Selects a preview visual for a thematic rule from its geometry type. The converter parameter
 * must be a VisualBrush array, and the geometry type picks the index of the brush whose Visual is
 * returned.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using SoldeVik.IxdaVan.Tools.ThematicMapper;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class RuleImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visualBrushes = parameter as VisualBrush[];
            var index = 0;
            try
            {
                // If the value is not a GeometryType, for example null, the cast throws. The empty
                // catch then keeps index 0, so the Point brush is returned.
                var geometryType = (GeometryType)value;
                switch (geometryType)
                {
                    case GeometryType.Point:
                        index = 0;
                        break;
                    case GeometryType.Multipoint:
                        index = 1;
                        break;
                    case GeometryType.Multipatch:
                        index = 4;
                        break;
                    case GeometryType.Line:
                        index = 2;
                        break;
                    case GeometryType.Polygon:
                        index = 3;
                        break;
                    default:
                        index = 5;
                        break;
                }
            }
            catch (Exception)
            {
            }
            return visualBrushes[index].Visual;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
