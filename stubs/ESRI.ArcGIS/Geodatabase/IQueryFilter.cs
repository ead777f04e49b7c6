// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IQueryFilter): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IQueryFilter
    {
        string WhereClause { get; set; }

        string SubFields { get; set; }
        void AddField(string SubField);
        ISpatialReference get_OutputSpatialReference(string FieldName);
        void set_OutputSpatialReference(string FieldName, ISpatialReference OutputSpatialReference);
    }
}
