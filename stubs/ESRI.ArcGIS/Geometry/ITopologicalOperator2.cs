// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ITopologicalOperator2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ITopologicalOperator2 : ITopologicalOperator
    {
        bool IsKnownSimple { get; set; }
        void ClipToDomain();
    }
}
