// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableProperty3): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableProperty3 : ITableProperty
    {
        ILayer Layer { get; set; }
        IStandaloneTable StandaloneTable { get; set; }
    }
}
