// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSplitPolicyType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSplitPolicyType
    {
        esriSPTDefaultValue,
        esriSPTDuplicate,
        esriSPTGeometryRatio,
    }
}
