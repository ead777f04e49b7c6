// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ScaleFormatClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public class ScaleFormatClass : IScaleFormat
    {
        public string ScaleToString(double dScale) { return default; }
        public double StringToScale(string scaleString) { return default; }
    }
}
