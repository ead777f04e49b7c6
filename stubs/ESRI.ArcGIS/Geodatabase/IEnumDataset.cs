// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumDataset): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumDataset
    {
        IDataset Next();
        void Reset();
    }
}
