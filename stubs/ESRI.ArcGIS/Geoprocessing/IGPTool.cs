// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPTool): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPTool
    {
        string Name { get; }
        IGPToolbox Toolbox { get; }
    }
}
