// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPToolbox): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPToolbox
    {
        string Alias { get; }
        IEnumGPTool Tools { get; }
    }
}
