// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSchemaLock): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSchemaLock
    {
        esriSharedSchemaLock = 1,
        esriExclusiveSchemaLock = 2
    }
}
