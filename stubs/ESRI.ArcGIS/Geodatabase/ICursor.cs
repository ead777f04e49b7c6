// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ICursor): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ICursor
    {
        IRow NextRow();
        IFields Fields { get; }
        void DeleteRow();
        int FindField(string Name);
        void Flush();
        object InsertRow(IRowBuffer buffer);
        void UpdateRow(IRow Row);
    }
}
