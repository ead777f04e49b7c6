// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IdentityFunctionClass): the raster function that hands its input on unchanged.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class IdentityFunctionClass : IRasterFunction
    {
    }
}
