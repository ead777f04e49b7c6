// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISubtypes): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISubtypes
    {
        bool HasSubtype { get; }
        int DefaultSubtypeCode { get; }
        int SubtypeFieldIndex { get; }
        string SubtypeFieldName { get; set; }
        IEnumSubtype Subtypes { get; }
        IDomain get_Domain(int SubtypeCode, string FieldName);
        object get_DefaultValue(int SubtypeCode, string FieldName);
    }
}
