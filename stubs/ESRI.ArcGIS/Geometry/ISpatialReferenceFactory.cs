// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpatialReferenceFactory): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReferenceFactory
    {
        void CreateESRISpatialReference(string spatialReferenceInfo, out ISpatialReference spatialReference, out int cBytesRead);
        IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType);
        IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType);
    }
}
