// Stand-in for the host's API (ESRI.ArcGIS.Framework.IApplication): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IApplication
    {
        string Caption { get; set; }
        IDocument Document { get; }
        int hWnd { get; }
        string Name { get; }
        IExtension FindExtensionByCLSID(UID extensionCLSID);
        IExtension FindExtensionByName(string extensionName);
        IStatusBar StatusBar { get; }
        bool Visible { get; set; }
        void SaveAsDocument(string saveAsPath, bool saveAsCopy);
        ITemplates Templates { get; }
    }
}
