// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRowBuffer): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRowBuffer
    {
        IFields Fields { get; }
        IndexedProperty<int, object> Value { get; }
    }
}
