// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.TableNameClass): a plain class written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.Geodatabase
{
    public class TableNameClass : IDatasetName
    {
        public string Name { get; set; }
        public esriDatasetType Type { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }
        public IEnumDatasetName SubsetNames { get; set; }
        public object Open() { return default; }

        public string NameString { get; set; }

        public bool IsExcelDataset() { return default(bool); }
    }
}
