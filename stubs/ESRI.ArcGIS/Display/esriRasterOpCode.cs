// Stand-in for the host's API (ESRI.ArcGIS.Display.esriRasterOpCode): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public enum esriRasterOpCode
    {
        esriROPCopyPen = 13,
        esriROPNotXOrPen = 10,
    }
}
