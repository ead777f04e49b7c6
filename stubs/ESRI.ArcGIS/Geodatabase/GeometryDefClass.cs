// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.GeometryDefClass): a plain class written from the suite's calls; no GIS engine. Keeps what is set.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class GeometryDefClass : IGeometryDefEdit
    {
        public esriGeometryType GeometryType { get; set; }
        public bool HasZ { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public bool HasM { get; set; }

        public int AvgNumPoints { get; set; }
        public int GridCount { get; set; }
        public double get_GridSize(int Index) { return default(double); }
    }
}
