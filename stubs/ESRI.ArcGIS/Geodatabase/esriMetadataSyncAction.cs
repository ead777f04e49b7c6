// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriMetadataSyncAction): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriMetadataSyncAction
    {
        esriMSAAccessed = 0,
        esriMSAAlways = 1,
        esriMSACreated = 2,
        esriMSANotCreated = 3,
        esriMSAOverwrite = 4
    }
}
