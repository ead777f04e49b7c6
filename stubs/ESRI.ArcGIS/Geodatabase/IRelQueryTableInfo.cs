// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRelQueryTableInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRelQueryTableInfo
    {
        esriJoinType JoinType { get; }
        ITable GetBaseTableOfField(string FieldName);
    }
}
