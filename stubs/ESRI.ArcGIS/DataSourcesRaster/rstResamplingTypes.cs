// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.rstResamplingTypes): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesRaster
{
    public enum rstResamplingTypes
    {
        RSP_NearestNeighbor = 0
    }
}
