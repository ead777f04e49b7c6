// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IGeometryCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IndexedProperty<int, IGeometry> Geometry { get; }
        void AddGeometry(IGeometry inGeometry, object before, object after);
        void GeometriesChanged();
        void RemoveGeometries(int Index, int count);
        void AddGeometry(IGeometry inGeometry, ref object before, ref object after);
        IGeometry get_Geometry(int Index);
    }
}
