// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDocumentEvents_OnContextMenuEventHandler): a plain delegate written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public delegate void IDocumentEvents_OnContextMenuEventHandler(int X, int Y, out bool handled);
}
