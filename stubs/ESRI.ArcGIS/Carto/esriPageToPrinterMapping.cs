// Stand-in for the host's API (ESRI.ArcGIS.Carto.esriPageToPrinterMapping): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public enum esriPageToPrinterMapping
    {
        esriPageMappingCrop = 0,
        esriPageMappingScale = 1,
        esriPageMappingTile = 2
    }
}
