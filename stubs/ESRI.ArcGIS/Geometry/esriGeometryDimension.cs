// Stand-in for the host's API (ESRI.ArcGIS.Geometry.esriGeometryDimension): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryDimension
    {
        esriGeometry0Dimension = 1
    }
}
