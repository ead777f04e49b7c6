// Stand-in for the host's API (ESRI.ArcGIS.Catalog.GxFilterFileFolderClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public class GxFilterFileFolderClass : IGxObjectFilter
    {
        public string Name { get; set; }
    }
}
