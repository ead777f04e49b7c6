// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpatialReferenceFactory3): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceFactory3 : ISpatialReferenceFactory2
    {
        ISpatialReference ConstructHighPrecisionSpatialReference(ISpatialReference inSR, int xyDoubler, int zDoubler, int mDoubler);
        ISpatialReference ConstructLowPrecisionSpatialReference(bool matchLowPrecisionStandard, ISpatialReference inSR, IEnvelope extent);
    }
}
