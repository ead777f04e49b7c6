// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGPMessage): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPMessage
    {
        esriGPMessageType Type { get; set; }
        string Description { get; set; }
        int ErrorCode { get; set; }
        bool IsError();
        bool IsWarning();
        bool IsAbort();
    }
}
