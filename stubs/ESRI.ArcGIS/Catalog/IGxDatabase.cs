// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxDatabase): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxDatabase
    {
        IWorkspaceName WorkspaceName { get; }
        IWorkspace Workspace { get; }
    }
}
