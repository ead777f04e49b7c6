// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriTableNameErrorType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriTableNameErrorType
    {
        esriNoTableNameError = 0,
        esriInvalidStartingCharacter = 3
    }
}
