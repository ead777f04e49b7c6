// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspace): a plain interface written from the suite's calls; no GIS engine.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspace
    {
        string PathName { get; }
        esriWorkspaceType Type { get; }
        IPropertySet ConnectionProperties { get; }
        IWorkspaceFactory WorkspaceFactory { get; }
        IndexedProperty<esriDatasetType, IEnumDatasetName> DatasetNames { get; }
        IEnumDatasetName get_DatasetNames(esriDatasetType DatasetType);
        IndexedProperty<esriDatasetType, IEnumDataset> Datasets { get; }
        bool Exists();
        bool IsDirectory();
        bool NameExists(esriDatasetType Type, string Name);
        void ExecuteSQL(string sqlStmt);
        string GetQualifiedDatasetName(string Name);
        void GetDatabaseAndUser(string Name, out string database, out string user);
    }
}
