// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFields): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFields
    {
        int FieldCount { get; }
        IndexedProperty<int, IField> Field { get; }
        IField get_Field(int Index);
        int FindField(string Name);
        int FindFieldByAliasName(string Name);
    }
}
