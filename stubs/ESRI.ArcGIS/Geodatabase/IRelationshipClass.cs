// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRelationshipClass): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRelationshipClass
    {
        string ForwardPathLabel { get; }
        IObjectClass OriginClass { get; }
        IObjectClass DestinationClass { get; }
        bool IsAttributed { get; }
        string OriginPrimaryKey { get; }
        string OriginForeignKey { get; }
        string DestinationPrimaryKey { get; }
        ISet GetObjectsRelatedToObject(IObject anObject);
        ISet GetObjectsRelatedToObjectSet(ISet anObjectSet);
    }
}
