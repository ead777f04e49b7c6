// Stand-in for the host's API (ESRI.ArcGIS.Framework.esriDockFlags): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public enum esriDockFlags
    {
        esriDockShow = 1
    }
}
