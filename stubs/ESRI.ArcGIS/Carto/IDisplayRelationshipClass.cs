// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDisplayRelationshipClass): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IDisplayRelationshipClass
    {
        IRelationshipClass RelationshipClass { get; }
        void DisplayRelationshipClass(IRelationshipClass relClass, esriJoinType JoinType);
    }
}
