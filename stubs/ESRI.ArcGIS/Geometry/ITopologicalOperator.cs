// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ITopologicalOperator): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ITopologicalOperator
    {
        IGeometry Boundary { get; }
        void ConstructUnion(IEnumGeometry geometries);
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
        IGeometry Union(IGeometry other);
        void Simplify();
        void Clip(IEnvelope clipperEnvelope);
    }
}
