// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPolyline6): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPolyline6 : IPolyline
    {
        void SimplifyNonPlanar();
    }
}
