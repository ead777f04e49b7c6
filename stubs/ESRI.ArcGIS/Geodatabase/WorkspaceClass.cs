// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.WorkspaceClass): a plain class written from the suite's calls; no GIS engine. A workspace that a factory opened: its path, factory and type.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class WorkspaceClass : IWorkspace, IDataset
    {
        public WorkspaceClass(string pathName, IWorkspaceFactory workspaceFactory, esriWorkspaceType type)
        {
            PathName = pathName;
            WorkspaceFactory = workspaceFactory;
            Type = type;
        }

        public string PathName { get; }
        public IWorkspaceFactory WorkspaceFactory { get; }
        public esriWorkspaceType Type { get; }
        esriDatasetType IDataset.Type => default;
        public string Name => System.IO.Path.GetFileName(PathName);
        public IWorkspace Workspace => this;
        public bool Exists() => System.IO.Directory.Exists(PathName) || System.IO.File.Exists(PathName);
        public IPropertySet ConnectionProperties { get; set; }
        public IndexedProperty<esriDatasetType, IEnumDatasetName> DatasetNames => new IndexedProperty<esriDatasetType, IEnumDatasetName>(i => default);
        public IEnumDatasetName get_DatasetNames(esriDatasetType DatasetType) { return default; }
        public IndexedProperty<esriDatasetType, IEnumDataset> Datasets => new IndexedProperty<esriDatasetType, IEnumDataset>(i => default);
        public string BrowseName { get; set; }
        public IEnumDataset Subsets { get; set; }
        public IPropertySet PropertySet { get; set; }
        public IName FullName { get; set; }
        public bool CanDelete() { return default; }
        public void Delete() { }

        public bool IsDirectory() { return default(bool); }
        public bool NameExists(esriDatasetType Type, string Name) { return default(bool); }
        public void ExecuteSQL(string sqlStmt) { }
        public string GetQualifiedDatasetName(string Name) { return default(string); }
        public void GetDatabaseAndUser(string Name, out string database, out string user) { database = default(string); user = default(string); }
    }
}
