/*
 * Raster dataset reduced to a path and an untyped original object.
 */
using ESRI.ArcGIS.DataSourcesRaster;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtRasterDataset {
        string Path { get; }
        object OriginalObject { get; }
    }
}
