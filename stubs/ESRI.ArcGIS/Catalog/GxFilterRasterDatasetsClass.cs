// Stand-in for the host's API (ESRI.ArcGIS.Catalog.GxFilterRasterDatasetsClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public class GxFilterRasterDatasetsClass : IGxObjectFilter
    {
        public string Name { get; set; }
        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result) { return default; }
        public bool CanDisplayObject(IGxObject obj) { return default; }
        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists) { return default; }
        public string Description { get; set; }
    }
}
