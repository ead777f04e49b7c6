// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriWorkspacePropertyGroupType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriWorkspacePropertyGroupType
    {
        esriWorkspacePropertyGroup = 1,
        esriWorkspaceTablePropertyGroup = 2
    }
}
