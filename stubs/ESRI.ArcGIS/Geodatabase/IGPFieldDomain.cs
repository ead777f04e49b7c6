// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGPFieldDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPFieldDomain : IGPDomain
    {
        int Count { get; }
        void AddExcludeField(string FieldName);
        void AddType(esriFieldType Type);
        void DeleteType(esriFieldType Type);
        esriFieldType get_Type(int Index);
    }
}
