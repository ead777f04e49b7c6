// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxRemoteDatabaseFolder): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxRemoteDatabaseFolder
    {
        string Path { get; }
    }
}
