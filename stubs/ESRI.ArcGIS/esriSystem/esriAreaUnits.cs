// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.esriAreaUnits): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriAreaUnits
    {
        esriUnknownAreaUnits = 0,
        esriSquareInches = 1,
        esriSquareFeet = 2,
        esriSquareYards = 3,
        esriAcres = 4,
        esriSquareMiles = 5,
        esriSquareMillimeters = 6,
        esriSquareCentimeters = 7,
        esriSquareDecimeters = 8,
        esriSquareMeters = 9,
        esriAres = 10,
        esriHectares = 11,
        esriSquareKilometers = 12,
        esriSquareInchesUS = 13
    }
}
