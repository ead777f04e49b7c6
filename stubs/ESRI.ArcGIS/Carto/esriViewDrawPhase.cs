// Stand-in for the host's API (ESRI.ArcGIS.Carto.esriViewDrawPhase): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase
    {
        esriViewNone = 0,
        esriViewBackground = 1,
        esriViewGeography = 2,
        esriViewGeoSelection = 4,
        esriViewGraphics = 8,
        esriViewGraphicSelection = 16,
        esriViewForeground = 32
    }
}
