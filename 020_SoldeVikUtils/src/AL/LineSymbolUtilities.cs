/*
 * Line-symbol counterpart of the fill helpers. AddLayer adds a layer and sets two flags. GetLayers
 * lazily enumerates the layers from index 0 upward.
 */
using ESRI.ArcGIS.Display;
using System.Collections.Generic;

namespace SoldeVik.Utils.AL
{
    public static class LineSymbolUtilities
    {
        public static void AddLayer(this IMultiLayerLineSymbol symbol, ILineSymbol symbolLayer, bool colorLocked, bool visible)
        {
            // Color lock and visibility are both written at index 0, meaning the layer occupying
            // that slot after the add.
            symbol.AddLayer(symbolLayer);
            ((ILayerColorLock)symbol).LayerColorLock[0] = colorLocked;
            ((ILayerVisible)symbol).LayerVisible[0] = visible;
        }
        public static IEnumerable<ILineSymbol> GetLayers(this IMultiLayerLineSymbol multiLayerSymbol)
        {
            // Captured once at first iteration, so layers added later are not visited.
            int count = multiLayerSymbol.LayerCount;
            for (int i = 0; i < count; i++)
            {
                yield return multiLayerSymbol.get_Layer(i);
            }
        }
    }
}
