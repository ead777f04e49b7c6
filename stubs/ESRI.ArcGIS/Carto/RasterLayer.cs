// Stand-in for the host's API (ESRI.ArcGIS.Carto.RasterLayer): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface RasterLayer : IRasterLayer
    {
    }
}
