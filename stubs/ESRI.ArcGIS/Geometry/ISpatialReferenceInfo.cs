// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpatialReferenceInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceInfo
    {
        string Name { get; }
        int FactoryCode { get; }
    }
}
