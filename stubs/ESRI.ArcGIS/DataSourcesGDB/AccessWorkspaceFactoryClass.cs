// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesGDB.AccessWorkspaceFactoryClass): a plain class written from the suite's calls; no GIS engine. Opens workspaces by path; its class id names it.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    [Guid("5FC6AE40-F6BF-5081-91AF-DF5030F9A4A7")]
    public class AccessWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new WorkspaceClass(fileName, this, esriWorkspaceType.esriLocalDatabaseWorkspace);
        public UID GetClassID() => new UIDClass { Value = GetType().GUID.ToString("B") };
        public bool IsWorkspace(string fileName) { return default; }
        public IWorkspaceName Create(string parentDirectory, string Name, IPropertySet ConnectionProperties, int hWnd) { return default; }
        public IWorkspaceName GetWorkspaceName(string parentDirectory, IFileNames fileNames) { return default(IWorkspaceName); }
    }
}
