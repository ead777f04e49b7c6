// Stand-in for the host's API (ESRI.ArcGIS.Display.IDisplay): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.Display
{
    public interface IDisplay
    {
        IEnvelope ClipEnvelope { get; set; }
        void DrawMultipoint(IGeometry Multipoint);
        void DrawPoint(IGeometry Point);
        void DrawPolygon(IGeometry Polygon);
        void DrawPolyline(IGeometry Polyline);
        void SetSymbol(ISymbol sym);
        IDisplayTransformation DisplayTransformation { get; set; }
        void StartDrawing(int hDC, short cacheID);
        void FinishDrawing();
    }
}
