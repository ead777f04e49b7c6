// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPSchema): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPSchema
    {
        bool CloneDependency { get; set; }
    }
}
