// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumSubtype): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumSubtype
    {
        string Next(out int SubtypeCode);
        void Reset();
    }
}
