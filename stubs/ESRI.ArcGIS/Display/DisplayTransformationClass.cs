// Stand-in for the host's API (ESRI.ArcGIS.Display.DisplayTransformationClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Display
{
    public class DisplayTransformationClass : IDisplayTransformation
    {
        private tagRECT _deviceFrame;
        public IEnvelope VisibleBounds { get; set; }
        public IEnvelope Bounds { get; set; }
        public tagRECT get_DeviceFrame() { return _deviceFrame; }
        public void set_DeviceFrame(ref tagRECT frame) { _deviceFrame = frame; }
        public esriUnits Units { get; set; }
        public double Resolution { get; set; }
    }
}
