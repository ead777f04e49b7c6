// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPFeatureLayerClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPFeatureLayerClass : IGPFeatureLayer, IGPValue
    {
        public IDataElement DataElement { get; set; }
        public IGPDataType DataType { get; set; }
        public void Empty() { }
        public bool IsEmpty() { return default(bool); }
        public string GetAsText() { return default(string); }
        public IGPMessage SetAsText(string text) { return default(IGPMessage); }

        public IDEFeatureClass DEFeatureClass { get; set; }
    }
}
