// Stand-in for the host's API (ESRI.ArcGIS.Carto.IRasterRenderer): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IRasterRenderer
    {
    }
}
