// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldInfo2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldInfo2 : IFieldInfo
    {
        string Alias { get; set; }
        bool Visible { get; set; }
    }
}
