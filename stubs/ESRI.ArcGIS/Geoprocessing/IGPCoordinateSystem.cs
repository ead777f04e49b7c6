// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPCoordinateSystem): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPCoordinateSystem : IGPValue
    {
        ISpatialReference SpatialReference { get; set; }
    }
}
