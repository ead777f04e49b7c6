// Stand-in for the host's API (ESRI.ArcGIS.Display.IDisplayTransformation): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Display
{
    public interface IDisplayTransformation : ITransformation
    {
        IEnvelope VisibleBounds { get; set; }
        IEnvelope Bounds { get; set; }
        tagRECT get_DeviceFrame();
        void set_DeviceFrame(ref tagRECT frame);
        esriUnits Units { get; set; }
        double Resolution { get; set; }
    }
}
