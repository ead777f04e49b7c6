// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriDatasetType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDatasetType
    {
        esriDTAny = 1,
        esriDTFeatureDataset = 4,
        esriDTFeatureClass = 5,
        esriDTTable = 10,
        esriDTRasterDataset = 12,
        esriDTRasterBand = 13,
        esriDTTin = 14,
        esriDTRasterCatalog = 16
    }
}
