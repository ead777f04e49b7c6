// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriJoinType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriJoinType
    {
        esriLeftInnerJoin = 1,
        esriLeftOuterJoin = 0
    }
}
