// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDETable): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDETable
    {
        IFields Fields { get; set; }
        bool HasOID { get; set; }
        string OIDFieldName { get; set; }
    }
}
