// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IClass): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IClass
    {
        IFields Fields { get; }
        IIndexes Indexes { get; }
        int FindField(string Name);
        void AddField(IField Field);
        void DeleteField(IField Field);
        void AddIndex(IIndex Index);
        bool HasOID { get; }
    }
}
