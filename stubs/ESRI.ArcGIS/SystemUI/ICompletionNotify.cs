// Stand-in for the host's API (ESRI.ArcGIS.SystemUI.ICompletionNotify): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.SystemUI
{
    public interface ICompletionNotify
    {
        void SetComplete();
    }
}
