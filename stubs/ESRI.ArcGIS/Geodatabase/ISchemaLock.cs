// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISchemaLock): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISchemaLock
    {
        void GetCurrentSchemaLocks(out IEnumSchemaLockInfo schemaLockInfo);
        void ChangeSchemaLock(esriSchemaLock schemaLock);
    }
}
