// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPExtentClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPExtentClass : IGPExtent
    {
        public IGPDataType DataType { get; set; }
        public void Empty() { }
        public bool IsEmpty() { return default(bool); }
        public string GetAsText() { return default(string); }
        public IGPMessage SetAsText(string text) { return default(IGPMessage); }

        public void SetExtent(esriGPExtentEnum extentType, ref IEnvelope envelope, ref object layer) { }

        public void SetExtent(esriGPExtentEnum extentType, ref object extent, ref object layer) { }
    }
}
