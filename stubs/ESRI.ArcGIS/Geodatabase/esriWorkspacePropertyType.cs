// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriWorkspacePropertyType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriWorkspacePropertyType
    {
        esriWorkspacePropIsReadonly = 1,
        esriWorkspacePropIsGeoDatabase = 2,
        esriWorkspacePropMaxWhereClauseLength = 3,
        esriWorkspacePropSupportsQualifiedNames = 4,
        esriWorkspacePropSupportsMetadata = 5,
        esriWorkspacePropCanGetConfigurationKeywords = 6,
        esriWorkspacePropCanExecuteSQL = 7,
        esriWorkspacePropCanEdit = 8,
        esriWorkspacePropCanAnalyze = 9,
        esriWorkspacePropSupportsHighPrecisionStorage = 10,
        esriWorkspacePropLastCompressDate = 11,
        esriWorkspacePropLastCompressStatus = 12,
        esriWorkspacePropSupportsMoveEditsToBase = 13,
        esriWorkspacePropHasPrivateEditSession = 14,
        esriWorkspacePropSupportsArchiving = 15,
        esriWorkspacePropSupportsExtensionDatasets = 16
    }
}
