// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDEFeatureClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDEFeatureClass
    {
        esriFeatureType FeatureType { get; set; }
        bool HasM { get; set; }
        bool HasSpatialIndex { get; set; }
        bool HasZ { get; set; }
        string ShapeFieldName { get; set; }
        esriGeometryType ShapeType { get; set; }
    }
}
