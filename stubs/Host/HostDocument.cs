// Stand-in for the host program's map document: one map, a title, its application.
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace IxdaVan.Host
{
    public class HostDocument : IDocument, IMxDocument
    {
        public HostDocument(IApplication parent)
        {
            Parent = parent;
        }

        public IApplication Parent { get; }
        public string Title { get; set; } = "Untitled";
        public IMap FocusMap { get; set; } = new MapClass();
    }
}
