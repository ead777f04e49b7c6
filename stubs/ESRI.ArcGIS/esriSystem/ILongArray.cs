// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ILongArray): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface ILongArray
    {
        int Count { get; }
        int get_Element(int index);
        void Add(int value);
    }
}
