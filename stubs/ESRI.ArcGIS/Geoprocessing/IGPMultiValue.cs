// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPMultiValue): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPMultiValue : IGPValue
    {
        IGPDataType MemberDataType { get; set; }
        int Count { get; }
        IGPValue get_Value(int index);
        void AddValue(IGPValue value);
        void Remove(int index);
        IndexedProperty<int, IGPValue> Value { get; }
        void Insert(int index, IGPValue value);
        void RemoveValue(IGPValue value);
    }
}
