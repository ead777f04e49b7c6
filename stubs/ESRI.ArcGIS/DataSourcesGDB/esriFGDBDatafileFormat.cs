// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesGDB.esriFGDBDatafileFormat): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.DataSourcesGDB
{
    public enum esriFGDBDatafileFormat
    {
    }
}
