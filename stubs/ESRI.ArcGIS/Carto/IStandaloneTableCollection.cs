// Stand-in for the host's API (ESRI.ArcGIS.Carto.IStandaloneTableCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IStandaloneTableCollection
    {
        int StandaloneTableCount { get; }
        IndexedProperty<int, IStandaloneTable> StandaloneTable { get; }
        IStandaloneTable get_StandaloneTable(int Index);
        void AddStandaloneTable(IStandaloneTable Table);
        void RemoveStandaloneTable(IStandaloneTable Table);
    }
}
