// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPolygon): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPolygon : IPolycurve
    {
        void SimplifyPreserveFromTo();
    }
}
