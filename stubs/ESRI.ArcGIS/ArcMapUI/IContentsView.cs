// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IContentsView): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IContentsView
    {
        object SelectedItem { get; set; }
        bool ProcessEvents { get; set; }
        void Refresh(object Item);
    }
}
