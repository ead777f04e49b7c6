// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDocumentEvents_NewDocumentEventHandler): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public delegate void IDocumentEvents_NewDocumentEventHandler();
}
