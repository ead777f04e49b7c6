// Stand-in for the host's API (ESRI.ArcGIS.Geometry.WKSEnvelope): a plain structure written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public struct WKSEnvelope
    {
        public double XMin;
        public double YMin;
        public double XMax;
        public double YMax;
    }
}
