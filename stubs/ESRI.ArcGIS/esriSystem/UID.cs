// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.UID): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface UID
    {
        int SubType { get; set; }
        object Value { get; set; }
    }
}
