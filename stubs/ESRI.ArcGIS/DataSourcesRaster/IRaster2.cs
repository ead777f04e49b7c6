// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRaster2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRaster2
    {
        double ToMapX(int column);
        double ToMapY(int row);
    }
}
