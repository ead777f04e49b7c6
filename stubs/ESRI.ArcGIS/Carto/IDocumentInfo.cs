// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDocumentInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IDocumentInfo
    {
        string Author { get; set; }
        string Category { get; set; }
        string Comments { get; set; }
        string DocumentTitle { get; set; }
        string HyperlinkBase { get; set; }
        string Keywords { get; set; }
        bool SavePreview { get; set; }
        string Subject { get; set; }
    }
}
