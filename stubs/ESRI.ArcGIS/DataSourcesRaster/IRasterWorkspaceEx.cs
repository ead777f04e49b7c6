// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterWorkspaceEx): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterWorkspaceEx
    {
        void DeleteRasterDataset(string Name);
    }
}
