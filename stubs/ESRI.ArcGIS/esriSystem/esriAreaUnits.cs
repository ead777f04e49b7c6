// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.esriAreaUnits): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public enum esriAreaUnits
    {
        esriUnknownArea = 0,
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
        esriSquareInchesUS = 13,
    }
}
