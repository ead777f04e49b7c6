// Stand-in for the host's API (ESRI.ArcGIS.Carto.IActiveViewEvents_ItemAddedEventHandler): a plain delegate written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public delegate void IActiveViewEvents_ItemAddedEventHandler(object Item);
}
