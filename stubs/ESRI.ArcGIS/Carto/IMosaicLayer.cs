// Stand-in for the host's API (ESRI.ArcGIS.Carto.IMosaicLayer): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

using ESRI.ArcGIS.DataSourcesRaster;
namespace ESRI.ArcGIS.Carto
{
    public interface IMosaicLayer : ILayer
    {
        void CreateFromMosaicDataset(IMosaicDataset mosaicDataset);
    }
}
