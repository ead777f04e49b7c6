// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableWindow2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableWindow2 : ITableWindow
    {
    }
}
