// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.IGxDialog): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;
namespace ESRI.ArcGIS.CatalogUI
{
    public interface IGxDialog
    {
        IGxObject FinalLocation { get; }
        string Name { get; set; }
        IGxObjectFilter ObjectFilter { get; set; }
    }
}
