// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPFeatureSchema): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPFeatureSchema : IGPTableSchema
    {
        esriFeatureType FeatureType { get; set; }
        esriGeometryType GeometryType { get; set; }
        esriGPSchemaGeometryType GeometryTypeRule { get; set; }

        bool GenerateOutputCatalogPath { get; set; }
    }
}
