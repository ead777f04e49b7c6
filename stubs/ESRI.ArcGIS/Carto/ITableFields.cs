// Stand-in for the host's API (ESRI.ArcGIS.Carto.ITableFields): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface ITableFields : ILayerFields
    {
        IndexedProperty<int, IField> Field { get; }
        IndexedProperty<int, IFieldInfo> FieldInfo { get; }

        IField get_Field(int Index);
        IFieldInfo get_FieldInfo(int Index);
    }
}
