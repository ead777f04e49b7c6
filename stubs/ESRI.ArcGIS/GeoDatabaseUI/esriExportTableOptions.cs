// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.esriExportTableOptions): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public enum esriExportTableOptions
    {
        esriExportAllRecords = 0,
        esriExportSelectedRecords = 1,
    }
}
