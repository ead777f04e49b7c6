// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.IGxApplication): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.CatalogUI
{
    public interface IGxApplication
    {
        IGxSelection Selection { get; }
        IGxObject SelectedObject { get; }

        IGxCatalog Catalog { get; }
    }
}
