// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.AoInitializeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.: the host's licence initialization, giving the plain default product.
namespace ESRI.ArcGIS.esriSystem
{
    public class AoInitializeClass : IAoInitialize
    {
        public esriLicenseProductCode InitializedProduct() => default(esriLicenseProductCode);
    }
}
