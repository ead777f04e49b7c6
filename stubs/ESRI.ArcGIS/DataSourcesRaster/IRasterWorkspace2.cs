// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterWorkspace2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterWorkspace2 : IRasterWorkspace
    {
    }
}
