// Stand-in for the host's API (ESRI.ArcGIS.Geometry.PathClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class PathClass : IPath, IPointCollection, IZAware, IClone
    {
        public IPoint FromPoint { get; set; }
        public IPoint ToPoint { get; set; }
        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint) { }
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint, ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide) { }
        public esriGeometryType GeometryType { get; set; }
        public IEnvelope Envelope { get; set; }
        public bool IsEmpty { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryDimension Dimension { get; set; }
        public void Project(ISpatialReference newReferenceSystem) { }
        public void SetEmpty() { }
        public int PointCount { get; set; }
        public IndexedProperty<int, IPoint> Point => new IndexedProperty<int, IPoint>(i => default);
        public IPoint get_Point(int i) { return default; }
        public IEnumVertex EnumVertices { get; set; }
        public void AddPoint(IPoint inPoint, object before, object after) { }
        public bool ZAware { get; set; }
        public bool ZSimple { get; set; }
        public IClone Clone() { return default; }
        public bool IsEqual(IClone other) { return default; }
    }
}
