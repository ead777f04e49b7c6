// Stand-in for the host's API (ESRI.ArcGIS.Catalog.GxFilterWorkspacesClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public class GxFilterWorkspacesClass : IGxObjectFilter
    {
        public string Description { get; set; }
        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result) { return default; }
        public bool CanDisplayObject(IGxObject obj) { return default; }
        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists) { return default; }

        public string Name { get; set; }
    }
}
