// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDocumentEvents_Event): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IDocumentEvents_Event
    {
        event IDocumentEvents_NewDocumentEventHandler NewDocument;
        event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
    }
}
