// Stand-in for the host's API (ESRI.ArcGIS.Carto.IMaps): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IMaps
    {
        int Count { get; }
        IMap this[int Index] { get; }
        void Add(IMap Map);
    }
}
