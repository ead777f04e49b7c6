// Stand-in for the host's API (ESRI.ArcGIS.Carto.esriHyperlinkType): the members the suite names.
namespace ESRI.ArcGIS.Carto
{
    public enum esriHyperlinkType
    {
        esriHyperlinkTypeDocument,
        esriHyperlinkTypeURL,
        esriHyperlinkTypeMacro,
        esriHyperlinkTypeScript
    }
}
