// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableDockWindowAdmin): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableDockWindowAdmin
    {
        void CloseAllTables();
        void FindOpenTableWindows(out ISet tableWindows);
    }
}
