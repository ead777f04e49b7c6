// Stand-in for the host's API (ESRI.ArcGIS.Carto.IRelationshipClassCollectionEdit): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.Carto
{
    public interface IRelationshipClassCollectionEdit
    {
        void AddRelationshipClass(IRelationshipClass RelationshipClass);
        void RemoveRelationshipClass(IRelationshipClass RelationshipClass);
        void RemoveAllRelationshipClasses();
    }
}
