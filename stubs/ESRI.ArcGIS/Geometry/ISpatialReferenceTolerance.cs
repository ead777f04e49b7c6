// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpatialReferenceTolerance): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceTolerance
    {
        double XYTolerance { get; set; }
        double ZTolerance { get; set; }
        esriSRToleranceEnum XYToleranceValid { get; }
    }
}
