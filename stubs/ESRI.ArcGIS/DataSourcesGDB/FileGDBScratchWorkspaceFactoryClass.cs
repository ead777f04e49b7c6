// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesGDB.FileGDBScratchWorkspaceFactoryClass): a plain class written from the suite's calls; no GIS engine. Opens workspaces by path; its class id names it.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    [Guid("D22BE74C-0E16-5149-B610-FA978372E20C")]
    public class FileGDBScratchWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new WorkspaceClass(fileName, this, esriWorkspaceType.esriLocalDatabaseWorkspace);
        public UID GetClassID() => new UIDClass { Value = GetType().GUID.ToString("B") };
        public bool IsWorkspace(string fileName) { return default; }
        public IWorkspaceName Create(string parentDirectory, string Name, IPropertySet ConnectionProperties, int hWnd) { return default; }
        public IWorkspaceName GetWorkspaceName(string parentDirectory, IFileNames fileNames) { return default(IWorkspaceName); }
    }
}
