// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPolygon4): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPolygon4 : IPolygon
    {
        IGeometryBag ExteriorRingBag { get; }
        int get_InteriorRingCount(IRing exteriorRing);
        IGeometryBag get_InteriorRingBag(IRing exteriorRing);
        IGeometryBag ConnectedComponentBag { get; }
    }
}
