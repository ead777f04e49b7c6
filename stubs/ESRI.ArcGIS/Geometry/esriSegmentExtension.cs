// Stand-in for the host's API (ESRI.ArcGIS.Geometry.esriSegmentExtension): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public enum esriSegmentExtension
    {
        esriNoExtension = 0,
        esriExtendTangentAtFrom = 1,
        esriExtendEmbeddedAtFrom = 2,
        esriExtendAtFrom = 3,
        esriExtendTangentAtTo = 4,
        esriExtendTangents = 5,
        esriExtendEmbeddedAtTo = 8,
        esriExtendEmbedded = 10,
        esriExtendAtTo = 12,
    }
}
