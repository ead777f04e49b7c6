// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceFactory): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceFactory
    {
        IWorkspace OpenFromFile(string fileName, int hWnd);
        bool IsWorkspace(string fileName);
        IWorkspaceName Create(string parentDirectory, string Name, IPropertySet ConnectionProperties, int hWnd);
        UID GetClassID();
        IWorkspaceName GetWorkspaceName(string parentDirectory, IFileNames fileNames);
    }
}
