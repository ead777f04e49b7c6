// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGPValue): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPValue
    {
        IGPDataType DataType { get; }
        void Empty();
        bool IsEmpty();
        string GetAsText();
        IGPMessage SetAsText(string text);
    }
}
