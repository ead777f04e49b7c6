// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IEnumTableProperties): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IEnumTableProperties
    {
        void Reset();
        ITableProperty Next();
    }
}
