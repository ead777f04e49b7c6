// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriSpatialRelEnum): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSpatialRelEnum
    {
        esriSpatialRelIntersects = 1,
        esriSpatialRelEnvelopeIntersects = 2,
        esriSpatialRelIndexIntersects = 3,
        esriSpatialRelTouches = 4,
        esriSpatialRelOverlaps = 5,
        esriSpatialRelCrosses = 6,
        esriSpatialRelWithin = 7,
        esriSpatialRelContains = 8
    }
}
