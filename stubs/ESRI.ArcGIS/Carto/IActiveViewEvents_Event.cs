// Stand-in for the host's API (ESRI.ArcGIS.Carto.IActiveViewEvents_Event): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IActiveViewEvents_Event
    {
        event IActiveViewEvents_AfterDrawEventHandler AfterDraw;
        event IActiveViewEvents_AfterItemDrawEventHandler AfterItemDraw;
        event IActiveViewEvents_ContentsChangedEventHandler ContentsChanged;
        event IActiveViewEvents_ContentsClearedEventHandler ContentsCleared;
        event IActiveViewEvents_FocusMapChangedEventHandler FocusMapChanged;
        event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        event IActiveViewEvents_ItemReorderedEventHandler ItemReordered;
        event IActiveViewEvents_SelectionChangedEventHandler SelectionChanged;
        event IActiveViewEvents_SpatialReferenceChangedEventHandler SpatialReferenceChanged;
        event IActiveViewEvents_ViewRefreshedEventHandler ViewRefreshed;
    }
}
