// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.WKSPoint): a plain structure written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public struct WKSPoint
    {
        public double X;
        public double Y;
    }
}
