// Stand-in for the host's API (ESRI.ArcGIS.Display.CancelTrackerClass): a plain class written from the suite's calls; no GIS engine. Goes on until cancelled.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Display
{
    public class CancelTrackerClass : ITrackCancel
    {
        private bool _cancelled;
        public int CheckTime { get; set; }
        public IProgressor Progressor { get; set; }
        public void Cancel() { _cancelled = true; }
        public bool Continue() { return !_cancelled; }
    }
}
