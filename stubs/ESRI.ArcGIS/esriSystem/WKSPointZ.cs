// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.WKSPointZ): a plain structure written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public struct WKSPointZ
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
