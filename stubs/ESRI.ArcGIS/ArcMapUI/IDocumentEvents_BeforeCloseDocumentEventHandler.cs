// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDocumentEvents_BeforeCloseDocumentEventHandler): a plain delegate written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public delegate bool IDocumentEvents_BeforeCloseDocumentEventHandler();
}
