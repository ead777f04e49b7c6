// Stand-in for the host's API (ESRI.ArcGIS.Carto.IActiveViewEvents_ViewRefreshedEventHandler): a plain delegate written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.Carto
{
    public delegate void IActiveViewEvents_ViewRefreshedEventHandler(IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope);
}
