// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPointCollection4): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPointCollection4
    {
        void AddPoint(IPoint inPoint, ref object before, ref object after);
    }
}
