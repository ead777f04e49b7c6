// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IQueryFilter): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IQueryFilter
    {
        string WhereClause { get; set; }
    }
}
