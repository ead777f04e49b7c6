// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSelectionOption): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSelectionOption
    {
        esriSelectionOptionNormal = 1,
        esriSelectionOptionOnlyOne = 2,
        esriSelectionOptionEmpty = 3,
    }
}
