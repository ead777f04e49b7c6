// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.RasterWorkspaceFactoryClass): a plain class written from the suite's calls; no GIS engine. Opens workspaces by path; its class id names it.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    [Guid("7D0344C6-74B6-54CD-859F-C6E745B17F86")]
    public class RasterWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd) => new WorkspaceClass(fileName, this, esriWorkspaceType.esriFileSystemWorkspace);
        public UID GetClassID() => new UIDClass { Value = GetType().GUID.ToString("B") };
        public bool IsWorkspace(string fileName) { return default; }
        public IWorkspaceName Create(string parentDirectory, string Name, IPropertySet ConnectionProperties, int hWnd) { return default; }
        public IWorkspaceName GetWorkspaceName(string parentDirectory, IFileNames fileNames) { return default(IWorkspaceName); }
    }
}
