// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.esriNumericAlignmentEnum): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriNumericAlignmentEnum
    {
        esriAlignRight = 0,
        esriAlignLeft = 1,
    }
}
