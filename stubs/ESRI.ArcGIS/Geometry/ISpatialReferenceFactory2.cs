// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpatialReferenceFactory2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceFactory2 : ISpatialReferenceFactory
    {
        ISpatialReference CreateSpatialReference(int srID);
    }
}
