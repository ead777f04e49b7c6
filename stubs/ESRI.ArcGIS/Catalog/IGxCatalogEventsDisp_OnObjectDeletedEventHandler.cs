// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxCatalogEventsDisp_OnObjectDeletedEventHandler): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public delegate void IGxCatalogEventsDisp_OnObjectDeletedEventHandler(IGxObject @object);
}
