// Stand-in for the host's API (ESRI.ArcGIS.Framework.esriDocumentType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public enum esriDocumentType
    {
        esriMapDocument = 0,
        esriCatalogDocument = 1
    }
}
