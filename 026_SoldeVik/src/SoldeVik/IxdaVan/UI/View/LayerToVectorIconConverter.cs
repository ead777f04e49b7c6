/*
 * Picks a vector icon for a table-of-contents entry. GetResourceKey maps the entry to one of a
 * fixed set of resource keys by layer type, and for feature layers by geometry type. Convert then
 * looks that key up through the bound element. Entries that match no specific case fall back to
 * the generic layer key, and standalone tables get the table key.
 */
using System;
using System.Windows;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class LayerToVectorIconConverter : IMultiValueConverter
    {
        /// <summary>
        /// These strings must match resource names reachable from the bound element. When one is
        /// missing, TryFindResource returns null, so the bound target receives null.
        /// </summary>
        internal static class ResourceKeys
        {
            public const string LayerKey = "SoldeVik_Layer";
            public const string GroupLayerKey = "SoldeVik_GroupLayer";
            public const string RasterKey = "SoldeVik_Raster";
            public const string PointKey = "SoldeVik_Point";
            public const string MultipointKey = "SoldeVik_Multipoint";
            public const string PolylineKey = "SoldeVik_Polyline";
            public const string PolygonKey = "SoldeVik_Polygon";
            public const string AnnotationKey = "SoldeVik_Annotation";
            public const string MultipatchKey = "SoldeVik_Multipatch";
            public const string TableKey = "SoldeVik_Table";
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var frameworkElement = values[0] as FrameworkElement;
            if (frameworkElement == null)
                return Binding.DoNothing;

            var tocItem = values[1] as IXtTocItem;
            if (tocItem == null)
                return Binding.DoNothing;

            var resourceKey = GetResourceKey(tocItem);
            if (resourceKey == null)
                return Binding.DoNothing;

            return frameworkElement.TryFindResource(resourceKey);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Accepts any object. An item that is not an IXtLayer skips the loop and goes straight to
        /// the table-or-layer fallback at the end.
        /// </summary>
        public static string GetResourceKey(object tocItem)
        {
            var xtLayer = tocItem as IXtLayer;
            // The loop runs at most once, because each path either returns or reaches the trailing
            // break. It therefore acts as an if block, where break jumps to the fallback.
            while (xtLayer != null)
            {
                // Layers based on a raster catalog get the generic layer key before their layer
                // type is even checked.
                if (xtLayer.IsBasedOnRasterCatalog)
                    return ResourceKeys.LayerKey;

                var layerType = xtLayer.LayerType;
                switch (layerType)
                {
                    case XtLayerType.FeatureLayer:
                        // This casts the original tocItem, so any layer that reports FeatureLayer
                        // must be an XtFeatureLayer, or the cast throws.
                        var geometryType = ((Core.XtFeatureLayer) tocItem).GeometryType;
                            switch (geometryType)
                            {
                                case XtGeometryType.Point:
                                    return ResourceKeys.PointKey;
                                case XtGeometryType.MultiPoint:
                                    return ResourceKeys.MultipointKey;
                                case XtGeometryType.Polyline:
                                    return ResourceKeys.PolylineKey;
                                case XtGeometryType.Polygon:
                                    return ResourceKeys.PolygonKey;
                                case XtGeometryType.Multipatch:
                                    return ResourceKeys.MultipatchKey;
                                case XtGeometryType.Annotation:
                                    return ResourceKeys.AnnotationKey;
                                // None and unlisted geometries break out of both switches and the
                                // loop. Such a layer then gets LayerKey, unless it is also a
                                // standalone table.
                                case XtGeometryType.None:
                                    break;
                                default:
                                    break;

                            }
                        break;
                    case XtLayerType.GroupLayer:
                        return ResourceKeys.GroupLayerKey;
                    case XtLayerType.RasterLayer:
                        return ResourceKeys.RasterKey;
                    // Every layer type not listed above gets the generic layer key.
                    default:
                        return ResourceKeys.LayerKey;
                }
                break;
            }
            // A standalone table that is not a layer gets TableKey. Anything else that reaches
            // this point gets LayerKey.
            return tocItem is IXtStandaloneTable
                ? ResourceKeys.TableKey
                : ResourceKeys.LayerKey;
        }
    }
}
