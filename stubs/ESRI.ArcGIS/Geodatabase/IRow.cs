// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRow): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRow
    {
        IFields Fields { get; }
        IndexedProperty<int, object> Value { get; }
    }
}
