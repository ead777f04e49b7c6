// Stand-in for the host's API (ESRI.ArcGIS.Framework.AppRefClass): a reference to the running application.
// The host program sets Running when it starts; each member is the running application's.
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    [Guid("567BE633-4A73-4DD6-BDEC-628EE3FCD8D1")]
    public class AppRefClass : IApplication
    {
        /// <summary>The running application; the host program sets it.</summary>
        public static IApplication Running { get; set; }

        public string Caption { get => Running.Caption; set => Running.Caption = value; }
        public IDocument Document => Running.Document;
        public int hWnd => Running.hWnd;
        public string Name => Running.Name;
        public IExtension FindExtensionByCLSID(UID extensionCLSID) => Running.FindExtensionByCLSID(extensionCLSID);
        public IExtension FindExtensionByName(string extensionName) => Running.FindExtensionByName(extensionName);
        public IStatusBar StatusBar => Running.StatusBar;
        public bool Visible { get => Running.Visible; set => Running.Visible = value; }
        public void SaveAsDocument(string saveAsPath, bool saveAsCopy) => Running.SaveAsDocument(saveAsPath, saveAsCopy);
        public ITemplates Templates => Running.Templates;
    }
}
