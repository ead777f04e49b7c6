// Stand-in for the host's API (ESRI.ArcGIS.Display.IAppDisplay): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Display
{
    public interface IAppDisplay
    {
        ITrackCancel CancelTracker { get; }
    }
}
