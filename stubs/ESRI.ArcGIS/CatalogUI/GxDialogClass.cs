// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.GxDialogClass): the host's catalog browsing dialog. No user
// browses here: it keeps what is set and the filters added, and its DoModal calls end as a cancelled dialog does.
using System.Collections.Generic;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.CatalogUI
{
    public class GxDialogClass : IGxDialog, IGxObjectFilterCollection
    {
        public readonly List<IGxObjectFilter> Filters = new List<IGxObjectFilter>();

        public bool AllowMultiSelect { get; set; }
        public string ButtonCaption { get; set; }
        public IGxObject FinalLocation { get; set; }
        public IGxCatalog InternalCatalog { get; set; }
        public string Name { get; set; }
        public IGxObjectFilter ObjectFilter { get; set; }
        public bool RememberLocation { get; set; }
        public bool ReplacingObject { get; set; }
        public string Title { get; set; }

        public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
        {
            selection = null;
            return false;
        }

        public bool DoModalSave(int parentWindow) => false;

        public void AddFilter(IGxObjectFilter filter, bool defaultFilter)
        {
            Filters.Add(filter);
            if (defaultFilter) ObjectFilter = filter;
        }

        public void RemoveAllFilters() => Filters.Clear();
    }
}
