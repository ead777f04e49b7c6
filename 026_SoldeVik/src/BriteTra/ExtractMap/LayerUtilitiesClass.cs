/*
 * Flattens the visible part of a layer tree into an observable collection in depth-first
 * pre-order, adding each parent before its children.
 */
namespace BriteTra.ExtractMap
{
    using ESRI.ArcGIS.Carto;
    using System.Collections.ObjectModel;


    public static class LayerUtilitiesClass
    {
        public static void AddVisibleLayerWithChildren(this ObservableCollection<ESRI.ArcGIS.Carto.ILayer> layers, ESRI.ArcGIS.Carto.ILayer layer)
        {
            // Other layer types are skipped, together with anything beneath them.
            if ( (layer is IFeatureLayer) || (layer is IRasterLayer) || (layer is ITinLayer) ||
                 ((layer is IGroupLayer)&&(layer is ICompositeLayer)) )
            {
                // A hidden group prunes its whole subtree, even children that are themselves
                // visible.
                if(layer.Visible)
                {
                    layers.Add(layer);

                    if((layer is IGroupLayer)&&(layer is ICompositeLayer))
                    {
                        ICompositeLayer compositeLayer = (ICompositeLayer)layer;
                        for (int i = 0; i < compositeLayer.Count; i++)
                        {
                            AddVisibleLayerWithChildren(layers,compositeLayer.get_Layer(i));
                        }
                    }
                }
            }
        }

    }
}
