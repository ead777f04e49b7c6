// Stand-in for the host's API (ESRI.ArcGIS.Carto.IHistogramSeriesProperties): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IHistogramSeriesProperties
    {
        int BinCount { get; set; }
    }
}
