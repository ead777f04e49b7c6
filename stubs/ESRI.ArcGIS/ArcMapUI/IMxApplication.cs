// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IMxApplication): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxApplication
    {
        IAppDisplay Display { get; }
        ESRI.ArcGIS.Output.IPrinter Printer { get; set; }
        ESRI.ArcGIS.Output.IPaper Paper { get; }
    }
}
