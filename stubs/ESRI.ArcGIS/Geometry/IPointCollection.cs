// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPointCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPointCollection
    {
        int PointCount { get; }
        IndexedProperty<int, IPoint> Point { get; }
        IPoint get_Point(int i);
        IEnumVertex EnumVertices { get; }
        void AddPoint(IPoint inPoint, object before = null, object after = null);
        void AddPoint(IPoint inPoint, ref object before, ref object after);
    }
}
