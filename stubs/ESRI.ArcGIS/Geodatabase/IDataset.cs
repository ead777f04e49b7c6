// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDataset): a plain interface written from the suite's calls; no GIS engine.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; set; }
        esriDatasetType Type { get; }
        IWorkspace Workspace { get; }
        IEnumDataset Subsets { get; }
        IPropertySet PropertySet { get; }
        IName FullName { get; }
        bool CanDelete();
        void Delete();
    }
}
