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
        public void AddPoint(IPoint inPoint, ref object before, ref object after) { AddPoint(inPoint, before, after); }
        public bool ZAware { get; set; }
        public bool ZSimple { get; set; }
        public IClone Clone() { return default; }
        public bool IsEqual(IClone other) { return default; }

        public bool IsClosed { get; set; }
        public double Length { get; set; }
        public void GeoNormalize() { }
        public void GeoNormalizeFromLongitude(double Longitude) { }
        public void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out ICurve outSubcurve) { outSubcurve = default(ICurve); }
        public void QueryEnvelope(IEnvelope outEnvelope) { }
        public void QueryFromPoint(IPoint from) { }
        public void QueryNormal(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, double Length, ILine normal) { }
        public void QueryTangent(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, double Length, ILine tangent) { }
        public void QueryToPoint(IPoint to) { }
        public void ReverseOrientation() { }
        public void SnapToSpatialReference() { }
        public bool IsIdentical(IClone other) { return default(bool); }

        public void Assign(IClone src) { }
    }
}
