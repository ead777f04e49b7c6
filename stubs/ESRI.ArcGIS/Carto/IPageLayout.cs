// Stand-in for the host's API (ESRI.ArcGIS.Carto.IPageLayout): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IPageLayout
    {
        IPage Page { get; }
        ISnapGuides HorizontalSnapGuides { get; }
        ISnapGuides VerticalSnapGuides { get; }
        ISnapGrid SnapGrid { get; }
        IRulerSettings RulerSettings { get; }
        bool AlignToMargins { get; set; }
        void ZoomToWhole();
    }
}
