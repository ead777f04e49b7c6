// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.QueryFilterClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
    }
}
