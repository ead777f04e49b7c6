// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGeometryDefEdit): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGeometryDefEdit : IGeometryDef
    {
        new esriGeometryType GeometryType { get; set; }
        new bool HasZ { get; set; }
        new ISpatialReference SpatialReference { get; set; }
        new bool HasM { get; set; }
    }
}
