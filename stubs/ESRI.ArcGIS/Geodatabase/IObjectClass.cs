// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IObjectClass): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IObjectClass : IClass
    {
        string AliasName { get; }
        IndexedProperty<esriRelRole, IEnumRelationshipClass> RelationshipClasses { get; }
    }
}
