// Stand-in for the host program's application object (ArcMap's IApplication and IMxApplication):
// it holds the map document and the extensions that the start has created.
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace IxdaVan.Host
{
    public class HostApplication : IApplication, IMxApplication
    {
        public HostApplication()
        {
            Document = new HostDocument(this);
            AppRefClass.Running = this;
        }

        /// <summary>The extensions that were created, by class id.</summary>
        public Dictionary<string, IExtension> Extensions { get; } = new Dictionary<string, IExtension>();

        public string Caption { get; set; } = "Untitled - ArcMap";
        public IDocument Document { get; }
        public int hWnd { get; set; }
        public string Name => "ArcMap";
        public IAppDisplay Display => null;
        public ESRI.ArcGIS.Output.IPrinter Printer { get; set; }
        public ESRI.ArcGIS.Output.IPaper Paper => Printer?.Paper;
        public void SaveAsDocument(string saveAsPath, bool saveAsCopy) { }

        public IStatusBar StatusBar => null;
        public bool Visible { get; set; } = true;
        public ITemplates Templates { get; } = new HostTemplates();

        public IExtension FindExtensionByCLSID(UID extensionCLSID)
        {
            Extensions.TryGetValue(Registry.Normalize(extensionCLSID?.Value?.ToString()), out var extension);
            return extension;
        }

        public IExtension FindExtensionByName(string extensionName)
        {
            return Extensions.Values.FirstOrDefault(e => e.Name == extensionName);
        }
    }
}
