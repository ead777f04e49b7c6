// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.TableViewClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public class TableViewClass : ITableView, ITableView3, ESRI.ArcGIS.ArcMapUI.ITableControl3
    {
        public ITable Table { get; set; }
        public ISelectionSet SelectionSet { get; set; }
        public void Show(int hWndParent, ref tagRECT rect, bool Show) { }
        public bool ShowSelected { get; set; }
        public bool ShowAliasNamesInColumnHeadings { get; set; }
        public void RereadFIDs(ISelectionSet SelectionSet) { }
        public void UpdateSelection(ISelectionSet selectionSet) { }
        public void ExecuteOptionCommand(esriTableViewOptions option) { }
        public void Redraw() { }
    }
}
