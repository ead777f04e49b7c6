// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.RasterFormatGridFilterClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterFormatGridFilterClass : IGxObjectFilter
    {
        public string Description { get; set; }
        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result) { return default; }
        public bool CanDisplayObject(IGxObject obj) { return default; }
        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists) { return default; }

        public string Name { get; set; }
    }
}
