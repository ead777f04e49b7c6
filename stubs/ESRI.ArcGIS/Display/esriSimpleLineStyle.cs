// Stand-in for the host's API (ESRI.ArcGIS.Display.esriSimpleLineStyle): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public enum esriSimpleLineStyle
    {
        esriSLSSolid = 0,
        esriSLSNull = 5,
    }
}
