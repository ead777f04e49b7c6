/*
 * Appends a layer to an observable list and, for a group layer, its children depth-first with each
 * parent before its children; only feature, raster, TIN and group layers whose Visible flag is set
 * are added.
 */
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    internal static class LayerCollectionExtensions
    {

        public static void AddVisibleLayers(this System.Collections.ObjectModel.ObservableCollection<ILayer> list, ILayer layer)
        {
            if (layer is IFeatureLayer
                || layer is IRasterLayer
                || layer is ITinLayer
                || (layer is IGroupLayer && layer is ICompositeLayer)
                )
            {
                // A hidden group is skipped with all of its children, even visible ones, and
                // layers of other types are skipped as well.
                if (layer.Visible)
                {
                    list.Add(layer);
                    if (layer is IGroupLayer && layer is ICompositeLayer)
                    {
                        var complayer = (ESRI.ArcGIS.Carto.ICompositeLayer)layer;
                        for (int i = 0; i < complayer.Count; i++)
                        {
                            AddVisibleLayers(list, complayer.get_Layer(i));
                        }
                    }
                }
            }
        }

    }
}
