// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGPMessages): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPMessages
    {
        int Count { get; }
        IGPMessage GetMessage(int index);
        void ReplaceError(int index, int errorCode, string description);
        void ReplaceWarning(int index, string description);
        void AddError(int errorCode, string description);
        void AddWarning(string description);
        void AddMessage(string description);
    }
}
