// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.esriExtensionState): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriExtensionState
    {
        esriESEnabled = 1,
        esriESDisabled = 2
    }
}
