// Stand-in for the host's API (ESRI.ArcGIS.Display.esriScreenCache): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public enum esriScreenCache
    {
        esriAllScreenCaches = -2,
        esriNoScreenCache = -1,
    }
}
