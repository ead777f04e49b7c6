// Stand-in for the host's API (ESRI.ArcGIS.Framework.IDockableWindow): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IDockableWindow
    {
        object UserData { get; }
        bool IsVisible();
        void Show(bool Show);
    }
}
