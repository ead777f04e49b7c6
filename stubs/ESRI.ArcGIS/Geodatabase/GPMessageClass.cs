// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.GPMessageClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class GPMessageClass : IGPMessage
    {
        public esriGPMessageType Type { get; set; }
        public string Description { get; set; }
        public int ErrorCode { get; set; }
        public bool IsError() => Type == esriGPMessageType.esriGPMessageTypeError;
        public bool IsWarning() => Type == esriGPMessageType.esriGPMessageTypeWarning;
        public bool IsAbort() => Type == esriGPMessageType.esriGPMessageTypeAbort;
    }
}
