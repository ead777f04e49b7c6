// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDocumentEvents_OpenDocumentEventHandler): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public delegate void IDocumentEvents_OpenDocumentEventHandler();
}
