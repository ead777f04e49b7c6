// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISpatialFilter): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }
}
