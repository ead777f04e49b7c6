// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRelQueryTable): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRelQueryTable
    {
        IRelationshipClass RelationshipClass { get; }
        ITable SourceTable { get; }
        ITable DestinationTable { get; }
    }
}
