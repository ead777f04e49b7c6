// Stand-in for the host's API (ESRI.ArcGIS.Carto.IActiveView): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public interface IActiveView
    {
        IEnvelope Extent { get; set; }
        IEnvelope FullExtent { get; set; }
        IScreenDisplay ScreenDisplay { get; }
        IMap FocusMap { get; }
        void Refresh();
        void ContentsChanged();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
        IGraphicsContainer GraphicsContainer { get; }
        bool ShowRulers { get; set; }
        bool ShowScrollBars { get; set; }
        bool ShowSelection { get; set; }
        void PrinterChanged(IPrinter printer);
        void Output(int hDC, int Dpi, ref tagRECT pixelBounds, IEnvelope VisibleBounds, ITrackCancel trackCancel);
    }
}
