// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.TableWindowClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.ArcMapUI
{
    public class TableWindowClass : ITableWindow, ITableWindow2
    {
        public bool ShowSelected { get; set; }
        public ITableControl TableControl { get; set; }
        public ISelectionSet SelectionSet { get; set; }
        public object Application { get; set; }
        public ITable Table { get; set; }
        public esriTableSelectionActions TableSelectionAction { get; set; }
        public ITableWindow FindViaTable(ITable pTable, bool bOnlyVisible) { return default; }
        public void Show(bool bShow) { }
        public void Refresh() { }
        public ILayer Layer { get; set; }
        public IStandaloneTable StandaloneTable { get; set; }
    }
}
