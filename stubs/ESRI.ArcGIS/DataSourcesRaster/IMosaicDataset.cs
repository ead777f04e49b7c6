// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IMosaicDataset): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IMosaicDataset
    {
        IFeatureClass Boundary { get; }
        IFeatureClass Catalog { get; }
        IFeatureClass Seamline { get; }
        ITable StereoTable { get; }
    }
}
