// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IRing): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IRing : ICurve
    {
        bool IsExterior { get; }
        void ReverseOrientation();
    }
}
