// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPFeatureSchemaClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPFeatureSchemaClass : IGPFeatureSchema
    {
        public bool CloneDependency { get; set; }
        public IFields AdditionalFields { get; set; }
        public esriFeatureType FeatureType { get; set; }
        public esriGeometryType GeometryType { get; set; }
        public esriGPSchemaGeometryType GeometryTypeRule { get; set; }

        public bool GenerateOutputCatalogPath { get; set; }
    }
}
