// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRaster): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.DataSourcesRaster;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRaster
    {
        rstResamplingTypes ResampleMethod { get; set; }
        IPixelBlock CreatePixelBlock(IPnt Size);
    }
}
