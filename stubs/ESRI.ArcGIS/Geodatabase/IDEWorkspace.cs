// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDEWorkspace): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDEWorkspace
    {
        IPropertySet ConnectionProperties { get; }
        esriWorkspaceType WorkspaceType { get; }
    }
}
