// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGeoProcessorEvents): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGeoProcessorEvents
    {
        void OnMessageAdded(IGPMessage message);
        void ToolboxChange();
        void PostToolExecute(IGPTool Tool, IArray Values, int result, IGPMessages Messages);
        void PreToolExecute(IGPTool Tool, IArray Values, int processID);
    }
}
