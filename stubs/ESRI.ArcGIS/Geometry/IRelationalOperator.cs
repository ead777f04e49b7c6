// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IRelationalOperator): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IRelationalOperator
    {
        bool Disjoint(IGeometry other);
        bool Crosses(IGeometry other);
        bool Overlaps(IGeometry other);
        bool Touches(IGeometry other);
        bool Within(IGeometry other);
        bool Contains(IGeometry other);
        bool Equals(IGeometry other);
    }
}
