// Stand-in for the host's API (ESRI.ArcGIS.Catalog.GxMapClass): a plain interface or class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Catalog
{
    /// <summary>A map document file in the catalog; its metadata keeps what is set.</summary>
    public class GxMapClass : IGxMap, IGxFile, IMetadata
    {
        public string Path { get; set; }
        public IPropertySet Metadata { get; set; }
        public void Synchronize(esriMetadataSyncAction action, int interval) { }
        public void New() { }
        public void Open() { }
        public void Close(bool saveChanges) { }
        public void Edit() { }
        public void Save() { }
    }
}
