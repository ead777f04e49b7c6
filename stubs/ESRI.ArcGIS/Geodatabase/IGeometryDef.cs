// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGeometryDef): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
        bool HasZ { get; }
        bool HasM { get; }
        ISpatialReference SpatialReference { get; }

        int AvgNumPoints { get; }
        int GridCount { get; }
        double get_GridSize(int Index);
    }
}
