// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSQLFunctionName): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSQLFunctionName
    {
        esriSQL_UPPER = 7,
        esriSQL_CAST = 14
    }
}
