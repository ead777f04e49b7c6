// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriRelRole): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriRelRole
    {
        esriRelRoleAny = 1
    }
}
