// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpatialReferenceAuthority): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceAuthority
    {
        string AuthorityName { get; }
        int Code { get; }
        string Version { get; }
    }
}
