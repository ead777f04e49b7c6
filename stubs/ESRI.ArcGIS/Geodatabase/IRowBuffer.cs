// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRowBuffer): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRowBuffer
    {
        IFields Fields { get; }
        IndexedProperty<int, object> Value { get; }
        object get_Value(int Index);
        void set_Value(int Index, object Value);
    }
}
