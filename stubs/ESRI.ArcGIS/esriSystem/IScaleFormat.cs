// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IScaleFormat): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IScaleFormat
    {
        string ScaleToString(double dScale);
        double StringToScale(string scaleString);
    }
}
