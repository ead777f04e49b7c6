// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.INumberFormat): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface INumberFormat
    {
        string ValueToString(double Value);
    }
}
