// Stand-in for the host's API (ESRI.ArcGIS.Geometry.MultipointClass): a plain class written from the suite's calls; no GIS engine. Holds the points added.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geometry
{
    public class MultipointClass : IMultipoint, IPointCollection, IZAware
    {
        private readonly List<IPoint> _points = new List<IPoint>();
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryMultipoint;
        public bool IsEmpty => _points.Count == 0;
        public IEnvelope Envelope { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryDimension Dimension { get; set; }
        public void Project(ISpatialReference newReferenceSystem) { }
        public void SetEmpty() { _points.Clear(); }
        public int PointCount => _points.Count;
        public IndexedProperty<int, IPoint> Point => new IndexedProperty<int, IPoint>(get_Point);
        public IPoint get_Point(int i) { return _points[i]; }
        public IEnumVertex EnumVertices { get; set; }
        public void AddPoint(IPoint inPoint, object before = null, object after = null) { _points.Add(inPoint); }
        public void AddPoint(IPoint inPoint, ref object before, ref object after) => AddPoint(inPoint, before, after);
        public bool ZAware { get; set; }
        public bool ZSimple { get; set; }
    }
}
