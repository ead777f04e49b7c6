// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.QueryFilterClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }

        public string SubFields { get; set; }
        public void AddField(string SubField) { }
        public ISpatialReference get_OutputSpatialReference(string FieldName) { return default(ISpatialReference); }
        public void set_OutputSpatialReference(string FieldName, ISpatialReference OutputSpatialReference) { }
    }
}
