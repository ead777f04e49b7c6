// Stand-in for the host's API (ESRI.ArcGIS.GeoprocessingUI.IArcToolbox): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.GeoprocessingUI
{
    public interface IArcToolbox
    {
        IGPTool GetToolbyNameString(string Name);
        void AddToolbox(IGPToolbox pToolbox);
    }
}
