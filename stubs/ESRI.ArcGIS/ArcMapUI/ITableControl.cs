// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableControl): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableControl
    {
        void RereadFIDs(ISelectionSet SelectionSet);
        void UpdateSelection(ISelectionSet selectionSet);
    }
}
