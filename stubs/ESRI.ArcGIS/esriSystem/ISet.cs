// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ISet): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface ISet
    {
        int Count { get; }
        object Next();
        void Reset();
        void Add(object unk);
    }
}
