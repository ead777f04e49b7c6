// Stand-in for the host's API (ESRI.ArcGIS.Display.IScreenDisplay2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.Display
{
    public interface IScreenDisplay2 : IScreenDisplay
    {
        void DrawMultipoint(IGeometry Multipoint);
        void DrawPoint(IGeometry Point);
        void DrawPolygon(IGeometry Polygon);
        void DrawPolyline(IGeometry Polyline);
    }
}
