/*
 * Picks the tree icon for a layer node in a WPF multi-binding. values[0] must be the
 * LayerInfoTreeModel and values[1] the FrameworkElement whose resource scope is searched for the
 * drawing image. Groups, feature layers (chosen by geometry), raster catalogs and raster layers
 * each map to their own resource key, and anything unrecognised falls back to the group image.
 * Conversion only runs one way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using IxdaVan;
using SoldeVik.IxdaVan.Tools.MxdInfo;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Stateless, so one instance can serve every binding that uses it.
    /// </summary>
    public sealed class LayerNode2ImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns Binding.DoNothing when either value has the wrong type, which leaves the target
        /// unchanged. TryFindResource returns null rather than throwing when a key is missing, so a
        /// missing resource yields a null image, not an error. The values array needs at least two
        /// entries, because the indexing sits before the try block.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LayerInfoTreeModel layerInfo;
            FrameworkElement frameworkElement;

            layerInfo = values[0] as LayerInfoTreeModel;
            if (layerInfo == null)
                return Binding.DoNothing;

            frameworkElement = values[1] as FrameworkElement;
            if (frameworkElement == null)
                return Binding.DoNothing;

            try
            {
                object resource;
                // Only feature layers look at LayerGeometryType; for example, a Group node always
                // gets DrawingImage_Group, whatever its geometry.
                switch (layerInfo.LayerType)
                {
                    case Core.XtLayerType.Group:
                        {
                            resource = frameworkElement.TryFindResource("DrawingImage_Group");
                            break;
                        }
                    case Core.XtLayerType.Layer:
                        {
                            // For example, Polygon maps to DrawingImage_PolygonFc and Multipatch
                            // to DrawingImage_MultipatchFc.
                            switch (layerInfo.LayerGeometryType)
                            {
                                case LayerGeometryType.Point:
                                    resource = frameworkElement.TryFindResource("DrawingImage_PointFc");
                                    break;
                                case LayerGeometryType.Multipoint:
                                    resource = frameworkElement.TryFindResource("DrawingImage_MultipointFc");
                                    break;
                                case LayerGeometryType.Line:
                                    resource = frameworkElement.TryFindResource("DrawingImage_LineFc");
                                    break;
                                case LayerGeometryType.Polygon:
                                    resource = frameworkElement.TryFindResource("DrawingImage_PolygonFc");
                                    break;
                                case LayerGeometryType.Multipatch:
                                    resource = frameworkElement.TryFindResource("DrawingImage_MultipatchFc");
                                    break;
                                // Geometry values not listed above reuse the group icon.
                                default:
                                    resource = frameworkElement.TryFindResource("DrawingImage_Group");
                                    break;
                            }
                            break;
                        }
                    case Core.XtLayerType.RasterCatalogLayer:
                        {
                            resource = frameworkElement.TryFindResource("DrawingImage_RasterFc");
                            break;
                        }
                    case Core.XtLayerType.RasterLayer:
                        {
                            // This key is produced at run time by StringLookup.Decrypt rather than
                            // written as a literal.
                            resource = frameworkElement.TryFindResource(StringLookup.Decrypt("", 59899));
                            break;
                        }
                    default:
                        resource = frameworkElement.TryFindResource("DrawingImage_Group");
                        break;
                }
                return resource;
            }
            catch (Exception)
            {
                // Any failure during lookup is swallowed and the current image is kept.
                return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Only usable in one-way bindings.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
