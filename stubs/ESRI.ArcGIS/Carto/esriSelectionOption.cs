// Stand-in for the host's API (ESRI.ArcGIS.Carto.esriSelectionOption): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public enum esriSelectionOption
    {
        esriSelectionOptionEmpty = 2
    }
}
