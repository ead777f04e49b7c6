// Stand-in for the host's API (ESRI.ArcGIS.Display.esriDrawPhase): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public enum esriDrawPhase
    {
        esriDPGeography = 1,
        esriDPAnnotation = 2,
        esriDPSelection = 4
    }
}
