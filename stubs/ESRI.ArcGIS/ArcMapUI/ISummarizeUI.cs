// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ISummarizeUI): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ISummarizeUI
    {
        void DoModal(int hWnd);
    }
}
