// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxCatalogEventsDisp_Event): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxCatalogEventsDisp_Event
    {
        event IGxCatalogEventsDisp_OnObjectRefreshedEventHandler OnObjectRefreshed;
        event IGxCatalogEventsDisp_OnObjectChangedEventHandler OnObjectChanged;
        event IGxCatalogEventsDisp_OnObjectDeletedEventHandler OnObjectDeleted;
        event IGxCatalogEventsDisp_OnObjectAddedEventHandler OnObjectAdded;
        event IGxCatalogEventsDisp_OnRefreshAllEventHandler OnRefreshAll;
    }
}
