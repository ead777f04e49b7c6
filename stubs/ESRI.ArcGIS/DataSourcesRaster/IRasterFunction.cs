// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterFunction): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterFunction
    {
    }
}
