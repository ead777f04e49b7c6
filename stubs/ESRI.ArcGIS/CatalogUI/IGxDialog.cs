// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.IGxDialog): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.CatalogUI
{
    public interface IGxDialog
    {
        bool AllowMultiSelect { set; }
        string ButtonCaption { set; }
        IGxObject FinalLocation { get; }
        IGxCatalog InternalCatalog { get; }
        string Name { get; set; }
        IGxObjectFilter ObjectFilter { get; set; }
        bool RememberLocation { set; }
        bool ReplacingObject { get; }
        string Title { set; }
        bool DoModalOpen(int parentWindow, out IEnumGxObject selection);
        bool DoModalSave(int parentWindow);
    }
}
