// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPMessageManager): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPMessageManager
    {
        void SetMessageText(esriGPMessageType messageType, int errorId, string text, int position, IGPMessages messages);
        void SetMessage1Args(esriGPMessageType messageType, int errorId, string arg1, int position, IGPMessages messages);
    }
}
