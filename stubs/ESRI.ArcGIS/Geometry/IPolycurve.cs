// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPolycurve): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPolycurve : ICurve
    {
        void Densify(double maxSegmentLength, double maxDeviation);
    }
}
