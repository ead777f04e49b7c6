// Stand-in for the host's API (ESRI.ArcGIS.Carto.ILayerFields): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayerFields
    {
        int FieldCount { get; }
        IField get_Field(int Index);
        IFieldInfo get_FieldInfo(int Index);
        int FindField(string FieldName);
    }
}
