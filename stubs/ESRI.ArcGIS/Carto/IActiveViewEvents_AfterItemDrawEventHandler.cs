// Stand-in for the host's API (ESRI.ArcGIS.Carto.IActiveViewEvents_AfterItemDrawEventHandler): a plain delegate written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
namespace ESRI.ArcGIS.Carto
{
    public delegate void IActiveViewEvents_AfterItemDrawEventHandler(short Index, IDisplay Display, esriDrawPhase phase);
}
