// Stand-in for the host's API (ESRI.ArcGIS.Carto.HyperlinkClass): keeps what is set; jumping to the link is the host's
// and does nothing here.
namespace ESRI.ArcGIS.Carto
{
    public class HyperlinkClass : IHyperlink
    {
        public string Link { get; set; }
        public esriHyperlinkType LinkType { get; set; }
        public int FeatureId { get; set; }
        public void Jump() { }
    }
}
