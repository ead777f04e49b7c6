// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterProps): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterProps
    {
        int Height { get; set; }
        int Width { get; set; }
    }
}
