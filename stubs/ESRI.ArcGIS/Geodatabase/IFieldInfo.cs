// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldInfo): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldInfo
    {
        string Alias { get; set; }

        bool Visible { get; set; }
        INumberFormat NumberFormat { get; set; }
    }
}
