// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDocumentEvents_Event): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IDocumentEvents_Event
    {
        event IDocumentEvents_NewDocumentEventHandler NewDocument;
        event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
        event IDocumentEvents_ActiveViewChangedEventHandler ActiveViewChanged;
        event IDocumentEvents_BeforeCloseDocumentEventHandler BeforeCloseDocument;
        event IDocumentEvents_CloseDocumentEventHandler CloseDocument;
        event IDocumentEvents_MapsChangedEventHandler MapsChanged;
        event IDocumentEvents_OnContextMenuEventHandler OnContextMenu;
    }
}
