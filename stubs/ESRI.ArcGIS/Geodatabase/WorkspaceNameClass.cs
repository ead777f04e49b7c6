// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.WorkspaceNameClass): a plain class written from the suite's calls; no GIS engine.
// It keeps what is set and opens its workspace through the factory it is given.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class WorkspaceNameClass : IWorkspaceName
    {
        public string PathName { get; set; }
        public IPropertySet ConnectionProperties { get; set; }
        public IWorkspaceFactory WorkspaceFactory { get; set; }
        public esriWorkspaceType Type { get; set; }
        public string WorkspaceFactoryProgID { get; set; }
        public string NameString { get; set; }
        public object Open() => WorkspaceFactory?.OpenFromFile(PathName, 0);
    }
}
