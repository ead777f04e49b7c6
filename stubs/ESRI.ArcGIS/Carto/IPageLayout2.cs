// Stand-in for the host's API (ESRI.ArcGIS.Carto.IPageLayout2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Output;

namespace ESRI.ArcGIS.Carto
{
    public interface IPageLayout2
    {
        IPrinter Printer { get; }
        void ClearContent();
    }
}
