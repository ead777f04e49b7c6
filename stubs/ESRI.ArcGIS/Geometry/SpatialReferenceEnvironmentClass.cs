// Stand-in for the host's API (ESRI.ArcGIS.Geometry.SpatialReferenceEnvironmentClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public class SpatialReferenceEnvironmentClass : ISpatialReferenceFactory3
    {
        public ISpatialReference ConstructHighPrecisionSpatialReference(ISpatialReference inSR, int xyDoubler, int zDoubler, int mDoubler) { return default; }
        public ISpatialReference ConstructLowPrecisionSpatialReference(bool matchLowPrecisionStandard, ISpatialReference inSR, IEnvelope extent) { return default; }
        public ISpatialReference CreateSpatialReference(int srID) { return default; }
        public void CreateESRISpatialReference(string spatialReferenceInfo, out ISpatialReference spatialReference, out int cBytesRead) { spatialReference = default; cBytesRead = default; }
        public IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType) { return default; }
        public IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType) { return default; }
    }
}
