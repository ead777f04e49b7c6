// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDatabaseConnectionInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDatabaseConnectionInfo
    {
        string ConnectedDatabase { get; }
        string ConnectedUser { get; }
    }
}
