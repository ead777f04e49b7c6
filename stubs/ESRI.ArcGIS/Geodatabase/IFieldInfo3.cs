// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldInfo3): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldInfo3 : IFieldInfo
    {
        bool Readonly { get; set; }
        string AsString(object value);
    }
}
