// Stand-in for the host's API (ESRI.ArcGIS.Framework.esriDockFlags): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public enum esriDockFlags
    {
        esriDockShow = 32,
        esriDockHide = 64
    }
}
