// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableProperties): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableProperties
    {
        IEnumTableProperties IEnumTableProperties { get; }
    }
}
