// Stand-in for the host's API (ESRI.ArcGIS.Carto.IHyperlink): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IHyperlink
    {
        string Link { get; set; }
        esriHyperlinkType LinkType { get; set; }
        int FeatureId { get; set; }
        void Jump();
    }
}
