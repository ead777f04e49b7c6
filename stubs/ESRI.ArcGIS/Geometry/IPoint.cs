// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPoint): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        double M { get; set; }
        void QueryCoords(out double X, out double Y);
        void PutCoords(double X, double Y);
    }
}
