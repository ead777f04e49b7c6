// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.esriSpatialReferenceXYFilter): a plain enum written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.CatalogUI
{
    public enum esriSpatialReferenceXYFilter
    {
        esriSRXYFilter_Both,
        esriSRXYFilter_Geographic,
        esriSRXYFilter_Projected
    }
}
