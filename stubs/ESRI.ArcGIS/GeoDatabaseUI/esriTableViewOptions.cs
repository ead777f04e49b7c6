// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.esriTableViewOptions): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public enum esriTableViewOptions
    {
    }
}
