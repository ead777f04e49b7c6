// Stand-in for the host's API (ESRI.ArcGIS.Display.SimpleDisplayClass): the host's display is not rebuilt: it keeps its transformation and clip envelope and draws nothing.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public class SimpleDisplayClass : IDisplay
    {
        public IEnvelope ClipEnvelope { get; set; }
        public IDisplayTransformation DisplayTransformation { get; set; }
        public void DrawMultipoint(IGeometry Multipoint) { }
        public void DrawPoint(IGeometry Point) { }
        public void DrawPolygon(IGeometry Polygon) { }
        public void DrawPolyline(IGeometry Polyline) { }
        public void SetSymbol(ISymbol sym) { }
        public void StartDrawing(int hDC, short cacheID) { }
        public void FinishDrawing() { }
    }
}
