// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumFeature): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumFeature
    {
        IFeature Next();
        void Reset();
    }
}
