// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSetOperation): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSetOperation
    {
        esriSetUnion = 0,
        esriSetIntersection = 1,
        esriSetDifference = 2,
        esriSetSymDifference = 3
    }
}
