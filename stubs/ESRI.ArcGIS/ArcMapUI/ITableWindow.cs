// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableWindow): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableWindow
    {
        bool ShowSelected { get; set; }
        ITableControl TableControl { get; }
        ISelectionSet SelectionSet { get; }
        object Application { get; set; }
        ITable Table { get; set; }
        esriTableSelectionActions TableSelectionAction { get; set; }
        ITableWindow FindViaTable(ITable pTable, bool bOnlyVisible);
        void Show(bool bShow);
        void Refresh();
    }
}
