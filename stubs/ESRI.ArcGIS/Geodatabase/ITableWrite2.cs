// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ITableWrite2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ITableWrite2
    {
        ICursor UpdateRows(IQueryFilter QueryFilter, bool Recycling);
    }
}
