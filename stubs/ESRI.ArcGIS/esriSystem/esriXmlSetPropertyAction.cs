// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.esriXmlSetPropertyAction): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriXmlSetPropertyAction
    {
        esriXSPAOverwriteExistingProperty = 0
    }
}
