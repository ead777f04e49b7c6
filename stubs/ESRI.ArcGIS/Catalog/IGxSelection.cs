// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxSelection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxSelection
    {
        int Count { get; }
        IEnumGxObject SelectedObjects { get; }
    }
}
