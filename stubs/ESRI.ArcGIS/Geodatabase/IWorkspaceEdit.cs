// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceEdit): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceEdit
    {
        bool IsBeingEdited();
    }
}
