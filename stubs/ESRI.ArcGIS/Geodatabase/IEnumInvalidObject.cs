// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumInvalidObject): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumInvalidObject
    {
        object Next();
        void Reset();
    }
}
