// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IAoInitialize): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IAoInitialize
    {
        esriLicenseProductCode InitializedProduct();
    }
}
