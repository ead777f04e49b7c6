// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IArray): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IArray
    {
        int Count { get; }
        IndexedProperty<int, object> Element { get; }
        void Add(object unk);
        void Insert(int index, object unk);
        void Remove(int index);
        void RemoveAll();
        object get_Element(int index);
    }
}
