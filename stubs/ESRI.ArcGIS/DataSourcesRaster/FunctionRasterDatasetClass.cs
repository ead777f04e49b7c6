// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.FunctionRasterDatasetClass): no GIS engine, so it runs no function;
// its raster info is read from the raster it is given (its size and spatial reference).
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class FunctionRasterDatasetClass : IFunctionRasterDataset, IRasterInfo
    {
        private object input;

        public void Init(IRasterFunction function, object functionArguments) { input = functionArguments; }
        public IRasterInfo RasterInfo => this;
        public int Height => (input as IRasterProps)?.Height ?? 0;
        public int Width => (input as IRasterProps)?.Width ?? 0;
        public ISpatialReference SpatialReference => (input as IGeoDataset)?.SpatialReference;
    }
}
