// Stand-in for the host's API (ESRI.ArcGIS.Geometry.PolylineClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class PolylineClass : IPolyline, IPointCollection, ISegmentCollection, IGeometryCollection, IZAware, IMAware, ITopologicalOperator2, IRelationalOperator, IClone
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
        public int SegmentCount { get; set; }
        public IndexedProperty<int, ISegment> Segment => new IndexedProperty<int, ISegment>(i => default);
        public void SetRectangle(IEnvelope inEnvelope) { }
        public void HasNonLinearSegments(ref bool nonLinearSegments) { }
        public void AddSegment(ISegment inSegment, ref object before, ref object after) { }
        public int GeometryCount { get; set; }
        public IndexedProperty<int, IGeometry> Geometry => new IndexedProperty<int, IGeometry>(i => default);
        public void AddGeometry(IGeometry inGeometry, object before, object after) { }
        public bool ZAware { get; set; }
        public bool ZSimple { get; set; }
        public bool MAware { get; set; }
        public bool IsKnownSimple { get; set; }
        public IGeometry Boundary { get; set; }
        public void ConstructUnion(IEnumGeometry geometries) { }
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) { return default; }
        public IGeometry Union(IGeometry other) { return default; }
        public void Simplify() { }
        public void Clip(IEnvelope clipperEnvelope) { }
        public void ClipToDomain() { }
        public void SimplifyNetwork() { }
        public bool Disjoint(IGeometry other) { return default; }
        public bool Crosses(IGeometry other) { return default; }
        public bool Overlaps(IGeometry other) { return default; }
        public bool Touches(IGeometry other) { return default; }
        public bool Within(IGeometry other) { return default; }
        public bool Contains(IGeometry other) { return default; }
        public bool Equals(IGeometry other) { return default; }
        public IClone Clone() { return default; }
        public bool IsEqual(IClone other) { return default; }

        public void Densify(double maxSegmentLength, double maxDeviation) { }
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
        public void GeometriesChanged() { }
        public void RemoveGeometries(int Index, int count) { }
        public bool IsIdentical(IClone other) { return default(bool); }

        public void Assign(IClone src) { }

        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) => AddGeometry(inGeometry, before, after);
        public IGeometry get_Geometry(int Index) => Geometry[Index];
    }
}
