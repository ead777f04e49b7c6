/*
 * Marker-symbol version of the same pair. AddLayer adds a layer and stores its color-lock and
 * visibility flags. GetLayers yields each layer on demand, in index order.
 */
using ESRI.ArcGIS.Display;
using System.Collections.Generic;

namespace SoldeVik.Utils.AL
{
    public static class MarkerSymbolUtilities
    {
        public static void AddLayer(this IMultiLayerMarkerSymbol symbol, IMarkerSymbol symbolLayer, bool colorLocked, bool visible)
        {
            // The follow-up writes use index 0, so they affect whichever layer holds index 0 once
            // this call returns.
            symbol.AddLayer(symbolLayer);
            ((ILayerColorLock)symbol).LayerColorLock[0] = colorLocked;
            ((ILayerVisible)symbol).LayerVisible[0] = visible;
        }
        public static IEnumerable<IMarkerSymbol> GetLayers(this IMultiLayerMarkerSymbol multiLayerSymbol)
        {
            // Nothing here runs until the caller starts enumerating.
            int count = multiLayerSymbol.LayerCount;
            for (int i = 0; i < count; i++)
            {
                yield return multiLayerSymbol.get_Layer(i);
            }
        }
    }
}
