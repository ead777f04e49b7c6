// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterInfo
    {
        int Height { get; }
        int Width { get; }
        ESRI.ArcGIS.Geometry.ISpatialReference SpatialReference { get; }
    }
}
