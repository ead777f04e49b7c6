// Stand-in for the host's API (ESRI.ArcGIS.GeoprocessingUI.IArcToolboxExtension): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.GeoprocessingUI
{
    public interface IArcToolboxExtension
    {
        IArcToolbox ArcToolbox { get; }
    }
}
