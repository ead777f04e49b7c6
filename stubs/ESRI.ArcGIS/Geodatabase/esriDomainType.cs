// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriDomainType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDomainType
    {
        esriDTRange = 1,
        esriDTCodedValue = 2,
        esriDTString = 3,
    }
}
