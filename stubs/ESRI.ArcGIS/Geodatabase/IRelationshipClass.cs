// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRelationshipClass): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRelationshipClass
    {
        string ForwardPathLabel { get; }
        IObjectClass OriginClass { get; }
        IObjectClass DestinationClass { get; }
    }
}
