// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISchemaLockInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISchemaLockInfo
    {
        string TableName { get; }
        string UserName { get; }

        esriSchemaLock SchemaLockType { get; }
    }
}
