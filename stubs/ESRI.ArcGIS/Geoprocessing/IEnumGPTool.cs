// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IEnumGPTool): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IEnumGPTool
    {
        IGPTool Next();
    }
}
