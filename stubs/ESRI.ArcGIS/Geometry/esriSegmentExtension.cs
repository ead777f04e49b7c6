// Stand-in for the host's API (ESRI.ArcGIS.Geometry.esriSegmentExtension): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public enum esriSegmentExtension
    {
        esriNoExtension = 0
    }
}
