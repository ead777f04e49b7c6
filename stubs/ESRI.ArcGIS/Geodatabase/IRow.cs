// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRow): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRow : IRowBuffer
    {
        new IFields Fields { get; }
        bool HasOID { get; }
        int OID { get; }
        ITable Table { get; }
        void Delete();
        void Store();
        new object get_Value(int Index);
        new void set_Value(int Index, object Value);
    }
}
