// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IIndexes): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IIndexes
    {
        IEnumIndex FindIndexesByFieldName(string FieldName);
        void FindIndex(string Name, out int Index);
        IIndex get_Index(int Index);
        int IndexCount { get; }
    }
}
