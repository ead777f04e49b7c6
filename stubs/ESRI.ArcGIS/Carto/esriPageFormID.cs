// Stand-in for the host's API (ESRI.ArcGIS.Carto.esriPageFormID): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public enum esriPageFormID
    {
        esriPageFormLetter = 0,
        esriPageFormSameAsPrinter = 7
    }
}
