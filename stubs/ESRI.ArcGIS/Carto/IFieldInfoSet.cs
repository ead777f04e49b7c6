// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFieldInfoSet): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IFieldInfoSet
    {
        int Count { get; }
        IndexedProperty<int, string> FieldName { get; }
        IFieldInfo Find(string FieldName);
        int FieldCount { get; }

        string get_FieldName(int Index);
    }
}
