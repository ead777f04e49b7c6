// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriWorkspaceTablePropertyType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriWorkspaceTablePropertyType
    {
        esriTablePropRowCountIsCalculated = 1,
        esriTablePropOIDIsRecordNumber = 2,
        esriTablePropCanAddField = 3,
        esriTablePropCanDeleteField = 4,
        esriTablePropCanAddIndex = 5,
        esriTablePropCanDeleteIndex = 6,
        esriTablePropMaxFieldNameLength = 7,
        esriTablePropSupportsMultiColumnIndexes = 8,
        esriTablePropBindCursor = 9
    }
}
