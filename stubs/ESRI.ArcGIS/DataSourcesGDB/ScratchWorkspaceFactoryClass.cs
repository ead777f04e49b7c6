// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesGDB.ScratchWorkspaceFactoryClass): a plain class written from the suite's calls; no GIS engine. Opens workspaces by path; its class id names it.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    [Guid("6F9850EA-1D59-593D-8CF4-DB8B22EAECF8")]
    public class ScratchWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new WorkspaceClass(fileName, this, esriWorkspaceType.esriLocalDatabaseWorkspace);
        public UID GetClassID() => new UIDClass { Value = GetType().GUID.ToString("B") };
        public bool IsWorkspace(string fileName) { return default; }
        public IWorkspaceName Create(string parentDirectory, string Name, IPropertySet ConnectionProperties, int hWnd) { return default; }
        public IWorkspaceName GetWorkspaceName(string parentDirectory, IFileNames fileNames) { return default(IWorkspaceName); }
    }
}
