// Stand-in for the host's API (ESRI.ArcGIS.Geometry.esriSRToleranceEnum): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public enum esriSRToleranceEnum
    {
        esriSRToleranceOK = 0,
        esriSRToleranceIsNaN = 1,
        esriSRToleranceIsTooSmall = 2,
        esriSRToleranceIsTooLarge = 3,
    }
}
