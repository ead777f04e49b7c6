// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.ISpatialReferenceDialogContext): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.CatalogUI
{
    public interface ISpatialReferenceDialogContext
    {
        IBasicMap BasicMap { get; set; }
        esriSpatialReferenceXYFilter XYFilter { get; set; }
    }
}
