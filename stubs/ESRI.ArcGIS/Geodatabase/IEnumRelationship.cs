// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumRelationship): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumRelationship
    {
        IRelationship Next();
        void Reset();
    }
}
