// Stand-in for the host's API (ESRI.ArcGIS.Catalog.esriDoubleClickResult): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public enum esriDoubleClickResult
    {
        esriDCRChooseAndDismiss,
        esriDCRDefault,
        esriDCRShowChildren,
    }
}
