// Stand-in for the host's API (ESRI.ArcGIS.Carto.IRasterDisplayProps): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IRasterDisplayProps
    {
        int TransparencyValue { get; set; }
    }
}
