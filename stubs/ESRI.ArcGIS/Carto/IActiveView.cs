// Stand-in for the host's API (ESRI.ArcGIS.Carto.IActiveView): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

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
    }
}
