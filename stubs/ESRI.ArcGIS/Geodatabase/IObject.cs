// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IObject): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IObject : IRow
    {
        IObjectClass Class { get; }
        new IFields Fields { get; }
        new bool HasOID { get; }
        new int OID { get; }
        new ITable Table { get; }
        new void Delete();
        new void Store();
        new object get_Value(int Index);
        new void set_Value(int Index, object Value);
    }
}
