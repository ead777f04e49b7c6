// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDocumentEvents_ActiveViewChangedEventHandler): a plain delegate written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public delegate void IDocumentEvents_ActiveViewChangedEventHandler();
}
