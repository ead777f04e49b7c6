// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.esriTableSelectionActions): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public enum esriTableSelectionActions
    {
        esriSelectionActionSelectRows = 1
    }
}
