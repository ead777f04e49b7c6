// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDataWindow): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IDataWindow
    {
        void Show(bool Show);
    }
}
