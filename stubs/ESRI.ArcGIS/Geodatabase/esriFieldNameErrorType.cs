// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriFieldNameErrorType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldNameErrorType
    {
        esriNoFieldError = 0,
        esriSQLReservedWord = 1,
        esriDuplicatedFieldName = 2,
        esriInvalidCharacter = 3,
        esriInvalidFieldNameLength = 4
    }
}
