// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.esriLicenseProductCode): a plain interface or class written from the suite's and the start's calls; no GIS engine.: the product licence the host was initialized with.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriLicenseProductCode
    {
        esriLicenseProductCodeStandard,
        esriLicenseProductCodeAdvanced,
        esriLicenseProductCodeArcServer
    }
}
