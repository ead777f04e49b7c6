// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSQLSpecialCharacters): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSQLSpecialCharacters
    {
        esriSQL_DelimitedIdentifierPrefix = 8,
        esriSQL_DelimitedIdentifierSuffix = 9,
        esriSQL_WildcardManyMatch = 1
    }
}
