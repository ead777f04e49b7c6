// Stand-in for the host's API (ESRI.ArcGIS.Geometry.RingClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geometry
{
    public class RingClass : IRing, IPointCollection
    {
        public int PointCount { get; set; }
        public IndexedProperty<int, IPoint> Point => new IndexedProperty<int, IPoint>(i => default);
        public IPoint get_Point(int i) { return default; }
        public IEnumVertex EnumVertices { get; set; }
        public void AddPoint(IPoint inPoint, object before, object after) { }
        public void AddPoint(IPoint inPoint, ref object before, ref object after) { AddPoint(inPoint, before, after); }
        public bool IsExterior { get; set; }
        public void ReverseOrientation() { }
        public IPoint FromPoint { get; set; }
        public IPoint ToPoint { get; set; }
        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint) { }
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint, ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide) { }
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
        public void SnapToSpatialReference() { }
        public esriGeometryType GeometryType { get; set; }
        public IEnvelope Envelope { get; set; }
        public bool IsEmpty { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryDimension Dimension { get; set; }
        public void Project(ISpatialReference newReferenceSystem) { }
        public void SetEmpty() { }
    }
}
