// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumDatasetName): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumDatasetName
    {
        IDatasetName Next();
        void Reset();
        bool NameExists(string Name);
    }
}
