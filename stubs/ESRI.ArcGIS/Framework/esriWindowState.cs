// Stand-in for the host's API (ESRI.ArcGIS.Framework.esriWindowState): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public enum esriWindowState
    {
        esriWindowStateNormal = 0,
        esriWindowStateMinimized = 1,
        esriWindowStateMaximized = 2,
    }
}
