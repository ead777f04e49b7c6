// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass): a plain class written from the suite's calls; no GIS engine. Opens workspaces by path; its class id names it.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.DataSourcesFile
{
    [Guid("ECD9760B-F722-57A0-974B-B8FADFEE04B8")]
    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new WorkspaceClass(fileName, this, esriWorkspaceType.esriFileSystemWorkspace);
        public UID GetClassID() => new UIDClass { Value = GetType().GUID.ToString("B") };
        public bool IsWorkspace(string fileName) { return default; }
        public IWorkspaceName Create(string parentDirectory, string Name, IPropertySet ConnectionProperties, int hWnd) { return default; }
        public IWorkspaceName GetWorkspaceName(string parentDirectory, IFileNames fileNames) { return default(IWorkspaceName); }
    }
}
