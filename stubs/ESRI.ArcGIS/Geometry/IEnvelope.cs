// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IEnvelope): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
        double ZMin { get; set; }
        double ZMax { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        void QueryCoords(out double XMin, out double YMin, out double XMax, out double YMax);
        void PutCoords(double XMin, double YMin, double XMax, double YMax);
        void CenterAt(IPoint p);
        void Union(IEnvelope inEnvelope);
        void Expand(double dx, double dy, bool asRatio);
        IPoint LowerLeft { get; }
        IPoint UpperLeft { get; }
        IPoint UpperRight { get; }
        void Intersect(IEnvelope inEnvelope);
        void QueryWKSCoords(out WKSEnvelope e);
        void PutWKSCoords(ref WKSEnvelope e);
        void SnapToSpatialReference();
    }
}
