/*
 * Extension methods for multi-layer fill symbols. One adds a layer and sets its color-lock and
 * visibility flags. The other lazily yields the layers in index order.
 */
using ESRI.ArcGIS.Display;
using System.Collections.Generic;

namespace SoldeVik.Utils.AL
{
    public static class FillSymbolUtilities
    {
        public static void AddLayer(this IMultiLayerFillSymbol symbol, IFillSymbol symbolLayer, bool colorLocked, bool visible)
        {
            // The flags below target index 0, so they apply to whatever layer sits at index 0
            // after this add.
            symbol.AddLayer(symbolLayer);
            ((ILayerColorLock)symbol).LayerColorLock[0] = colorLocked;
            ((ILayerVisible)symbol).LayerVisible[0] = visible;
        }
        public static IEnumerable<IFillSymbol> GetLayers(this IMultiLayerFillSymbol multiLayerSymbol)
        {
            // Count is read once, when enumeration first starts.
            int count = multiLayerSymbol.LayerCount;
            for (int i = 0; i < count; i++)
            {
                yield return multiLayerSymbol.get_Layer(i);
            }
        }
    }
}
