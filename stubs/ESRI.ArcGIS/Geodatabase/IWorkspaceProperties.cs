// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceProperties): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceProperties
    {
        IWorkspaceProperty get_Property(esriWorkspacePropertyGroupType propertyGroup, int PropertyType);
    }
}
