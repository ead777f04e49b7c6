// Stand-in for the host's API (ESRI.ArcGIS.Display.IScreenDisplay): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public interface IScreenDisplay
    {
        object DisplayTransformation { get; }

        int hDC { get; }
        void DrawRectangle(IEnvelope rectangle);
        void FinishDrawing();
        void Invalidate(IEnvelope rect, bool erase, short cacheID);
        void SetSymbol(ISymbol sym);
        void StartDrawing(int hDC, short cacheID);
        void UpdateWindow();
    }
}
