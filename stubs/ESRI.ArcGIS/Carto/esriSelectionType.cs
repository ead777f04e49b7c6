// Stand-in for the host's API (ESRI.ArcGIS.Carto.esriSelectionType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public enum esriSelectionType
    {
        esriSelectionTypeIDSet = 1
    }
}
