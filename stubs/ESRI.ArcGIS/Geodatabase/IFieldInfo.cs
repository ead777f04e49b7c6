// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldInfo
    {
        string Alias { get; set; }

        bool Visible { get; set; }
    }
}
