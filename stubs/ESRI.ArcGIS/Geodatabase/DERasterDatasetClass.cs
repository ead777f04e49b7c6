// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.DERasterDatasetClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geodatabase
{
    public class DERasterDatasetClass : IDERasterDataset, IDEDataset
    {
        public string CatalogPath { get; set; }
        public string Name { get; set; }
        public string GetBaseName() { return default(string); }
        public string GetExtension() { return default(string); }
        public string GetFile() { return default(string); }
        public string GetPath() { return default(string); }

        public esriDatasetType DatasetType { get; set; }

        public IGPDataType DataType { get; set; }
        public void Empty() { }
        public bool IsEmpty() { return default(bool); }
        public string GetAsText() { return default(string); }
        public IGPMessage SetAsText(string text) { return default(IGPMessage); }
    }
}
