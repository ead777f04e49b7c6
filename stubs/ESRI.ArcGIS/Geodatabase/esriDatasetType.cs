// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriDatasetType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDatasetType
    {
        esriDTAny = 1,
        esriDTContainer = 2,
        esriDTGeo = 3,
        esriDTFeatureDataset = 4,
        esriDTFeatureClass = 5,
        esriDTPlanarGraph = 6,
        esriDTGeometricNetwork = 7,
        esriDTTopology = 8,
        esriDTText = 9,
        esriDTTable = 10,
        esriDTRelationshipClass = 11,
        esriDTRasterDataset = 12,
        esriDTRasterBand = 13,
        esriDTTin = 14,
        esriDTCadDrawing = 15,
        esriDTRasterCatalog = 16,
        esriDTToolbox = 17,
        esriDTTool = 18,
        esriDTNetworkDataset = 19,
        esriDTTerrain = 20,
        esriDTRepresentationClass = 21,
        esriDTCadastralFabric = 22,
        esriDTSchematicDataset = 23,
        esriDTLocator = 24,
        esriDTMap = 26,
        esriDTLayer = 27,
        esriDTStyle = 28,
        esriDTMosaicDataset = 29,
        esriDTLasDataset = 30,
    }
}
