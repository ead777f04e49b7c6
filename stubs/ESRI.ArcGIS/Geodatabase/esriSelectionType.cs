// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSelectionType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSelectionType
    {
        esriSelectionTypeIDSet = 1,
        esriSelectionTypeSnapshot = 2,
        esriSelectionTypeHybrid = 3,
    }
}
