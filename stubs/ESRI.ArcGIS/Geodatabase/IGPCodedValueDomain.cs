// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGPCodedValueDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPCodedValueDomain : IGPDomain
    {
        int CodeCount { get; }
        IndexedProperty<int, IGPValue> Value { get; }
        void AddCode(IGPValue value, string name);
        void AddStringCode(string value, string name);
        void DeleteCode(IGPValue value);
        void Empty();
        string FindName(IGPValue value);
        IGPValue FindValue(string name);
        string get_Name(int index);
        IGPValue get_Value(int index);
    }
}
