// Stand-in for the host's API (ESRI.ArcGIS.Carto.SnapGridClass): keeps its settings.
namespace ESRI.ArcGIS.Carto
{
    public class SnapGridClass : ISnapGrid
    {
        public double HorizontalSpacing { get; set; }
        public double VerticalSpacing { get; set; }
        public bool IsVisible { get; set; }
    }
}
