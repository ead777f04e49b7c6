/*
 * WPF value converters for binding ArcMap layers: a layer's name, a negated boolean, an icon path
 * chosen by layer type, and a boolean mapped to Visibility. Apart from the two boolean converters,
 * ConvertBack returns null, so those bindings only work one way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace BriteTra.ExtractMap {
  /// <summary>
  /// Extracts the layer's name
  /// </summary>
  public class LayerToStringConverter : IValueConverter {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      ILayer layer = value as ILayer;
      // Anything that is not a layer, including null, shows as an empty string.
      if (layer != null)
        return layer.Name;
      else
        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return null;
    }
  }

  public class OppositeBooleanConverter : IValueConverter {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      // The same negation is used in both directions, so the converter is its own inverse in
      // two-way bindings.
      return !((bool)value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return !((bool)value);
    }
  }

  /// <summary>
  /// Returns the image path for the layer's type
  /// </summary>
  public class LayerToImageSourceConverter : IValueConverter {
    /// <summary>
    /// Prefix added before every returned file name. For example, a base of "Images/" gives
    /// "Images/esriLayerTypes_Point16.png".
    /// </summary>
    public string ImageSourceBasePath { get; set; }

    public object Convert(object layer, Type targetType, object parameter, CultureInfo culture) {
      // Feature layers are checked first, so a layer that is also one of the later types gets a
      // feature icon. A feature layer without a feature class, and any unmatched type, falls back
      // to the group icon.
      if (layer is IFeatureLayer) {
        IFeatureClass featureClass = ((IFeatureLayer)layer).FeatureClass;
        if (featureClass != null) {
          switch (((IFeatureLayer)layer).FeatureClass.ShapeType) {
            case esriGeometryType.esriGeometryPolygon:
              return ImageSourceBasePath + "esriLayerTypes_Polygon16.png";
            case esriGeometryType.esriGeometryPolyline:
              return ImageSourceBasePath + "esriLayerTypes_PolyLine16.png";
            case esriGeometryType.esriGeometryPoint:
              return ImageSourceBasePath + "esriLayerTypes_Point16.png";
            case esriGeometryType.esriGeometryMultipoint:
              return ImageSourceBasePath + "esriLayerTypes_MultiPoint16.png";
            case esriGeometryType.esriGeometryLine:
              return ImageSourceBasePath + "esriLayerTypes_MultiPatch16.png";
            default:
              return ImageSourceBasePath + "esriLayerTypes_Group16.png";
          }
        }

        return ImageSourceBasePath + "esriLayerTypes_Group16.png";
      } else if (layer is IGroupLayer) {
        return ImageSourceBasePath + "esriLayerTypes_Group16.png";
      } else if (layer is IRasterLayer) {
        return ImageSourceBasePath + "esriLayerTypes_RasterCatalog16.png";
      } else if (layer is ITinLayer) {
        return ImageSourceBasePath + "esriLayerTypes_TinFilter16.png";
      }
      return ImageSourceBasePath + "esriLayerTypes_Group16.png";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return null;
    }
  }

  public sealed class BooleanToVisibilityConverter : IValueConverter {
    public BooleanToVisibilityConverter() {
      // Collapsed is the default, so a false value also frees the element's layout space; setting
      // UseCollapse to false gives Hidden instead.
      UseCollapse = true;
    }

    public bool UseCollapse { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      // System.Convert.ToBoolean turns null into false, so a missing value hides the element.
      var b = System.Convert.ToBoolean(value);

      return b ? Visibility.Visible : UseCollapse ? Visibility.Collapsed : Visibility.Hidden;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      if (Enum.IsDefined(typeof(Visibility), value)) {
        var visibility = (Visibility)value;

        // Only Visible maps back to true; Hidden, Collapsed and values outside the enum give
        // false.
        return visibility == Visibility.Visible;
      }

      return false;
    }
  }
} // namespace 
