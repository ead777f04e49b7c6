// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.esriGPSchemaGeometryType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public enum esriGPSchemaGeometryType
    {
        esriGPSchemaGeometryAsSpecified,
        esriGPSchemaGeometryFirstDependency,
        esriGPSchemaGeometryNone,
    }
}
