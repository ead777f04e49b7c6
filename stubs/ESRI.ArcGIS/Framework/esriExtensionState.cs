// Stand-in for the host's API (ESRI.ArcGIS.Framework.esriExtensionState): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public enum esriExtensionState
    {
        esriESEnabled = 1
    }
}
