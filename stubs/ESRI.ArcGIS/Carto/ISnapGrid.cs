// Stand-in for the host's API (ESRI.ArcGIS.Carto.ISnapGrid): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ISnapGrid
    {
        double HorizontalSpacing { get; set; }
        double VerticalSpacing { get; set; }
        bool IsVisible { get; set; }
    }
}
