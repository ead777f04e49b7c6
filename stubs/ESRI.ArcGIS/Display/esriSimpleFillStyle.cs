// Stand-in for the host's API (ESRI.ArcGIS.Display.esriSimpleFillStyle): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public enum esriSimpleFillStyle
    {
        esriSFSSolid = 0,
        esriSFSNull = 1,
    }
}
