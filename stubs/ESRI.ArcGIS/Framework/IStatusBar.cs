// Stand-in for the host's API (ESRI.ArcGIS.Framework.IStatusBar): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IStatusBar
    {
        void set_Message(int pane, string Message);
    }
}
