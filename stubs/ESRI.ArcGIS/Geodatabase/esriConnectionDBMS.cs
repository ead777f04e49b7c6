// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriConnectionDBMS): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriConnectionDBMS
    {
        esriDBMS_Unknown = 0
    }
}
