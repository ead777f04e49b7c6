// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPFeatureLayer): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

using ESRI.ArcGIS.DataSourcesFile;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPFeatureLayer : IGPLayer
    {
        IDEFeatureClass DEFeatureClass { get; set; }
    }
}
