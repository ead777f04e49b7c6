// Stand-in for the host's API (ESRI.ArcGIS.Carto.IMaps2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IMaps2
    {
        void Add(IMap Map);
    }
}
