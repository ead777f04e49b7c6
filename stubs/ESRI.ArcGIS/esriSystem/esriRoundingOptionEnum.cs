// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.esriRoundingOptionEnum): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriRoundingOptionEnum
    {
        esriRoundNumberOfDecimals = 0,
        esriRoundNumberOfSignificantDigits = 1,
    }
}
