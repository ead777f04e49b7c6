// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IFunctionRasterDataset): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IFunctionRasterDataset
    {
        void Init(IRasterFunction function, object functionArguments);
        IRasterInfo RasterInfo { get; }
    }
}
