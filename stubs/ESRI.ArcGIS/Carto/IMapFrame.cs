// Stand-in for the host's API (ESRI.ArcGIS.Carto.IMapFrame): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IMapFrame
    {
        IMap Map { get; set; }
    }
}
