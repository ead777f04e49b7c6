// Stand-in for the host's API (ESRI.ArcGIS.Carto.IIdentifyObj): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IIdentifyObj
    {
        string Name { get; }
        ILayer Layer { get; }
    }
}
