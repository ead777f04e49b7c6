using System.Collections.Generic;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// represents a raster layer
    /// </summary>
    public class XtRasterLayer : XtBaseLayer
    {
        public XtRasterLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }

        #region Properties
        /// <summary>
        /// returns the underlying raster bands (if supported)
        /// </summary>
        public ICollection<IXtRasterBand> RasterBands
        {
            get
            {
                var rasterLayerBridge = _layerBridge as LayerBridge;
                return rasterLayerBridge == null ? null : rasterLayerBridge.RasterBands;
            }
        }

        /// <summary>
        /// returns the underlying filepath (if supported)
        /// </summary>
        public string FilePath
        {
            get
            {
                var rasterLayerBridge = _layerBridge as LayerBridge;
                return rasterLayerBridge == null ? null : rasterLayerBridge.RasterFilePath;
            }
        }
        #endregion
    }
}
