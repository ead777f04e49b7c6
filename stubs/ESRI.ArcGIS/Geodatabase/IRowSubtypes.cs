// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRowSubtypes): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRowSubtypes
    {
        int SubtypeCode { get; set; }
        void InitDefaultValues();
    }
}
