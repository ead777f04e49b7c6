// Stand-in for the host's API (ESRI.ArcGIS.Framework.AppRefClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public class AppRefClass : IApplication
    {
        public string Caption { get; set; }
        public IDocument Document { get; set; }
        public int hWnd { get; set; }
        public string Name { get; set; }
        public IExtension FindExtensionByCLSID(UID extensionCLSID) { return default; }
        public IExtension FindExtensionByName(string extensionName) { return default; }
        public ITemplates Templates { get; set; }
    }
}
