// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDatasetName): a plain interface written from the suite's calls; no GIS engine.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDatasetName : IName
    {
        string Name { get; set; }
        esriDatasetType Type { get; }
        IWorkspaceName WorkspaceName { get; set; }
        IEnumDatasetName SubsetNames { get; }

        bool IsExcelDataset();
    }
}
