// Stand-in for the host's API (ESRI.ArcGIS.Carto.IPage): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public interface IPage
    {
        IEnvelope PrintableBounds { get; }
        IBackground Background { get; set; }
        IColor BackgroundColor { get; set; }
        IBorder Border { get; set; }
        esriPageFormID FormID { get; set; }
        bool IsPrintableAreaVisible { get; set; }
        short Orientation { get; set; }
        esriPageToPrinterMapping PageToPrinterMapping { get; set; }
        bool StretchGraphicsWithPage { get; set; }
        esriUnits Units { get; set; }
        void QuerySize(out double Width, out double Height);
        void PrinterPageCount(IPrinter Printer, double overlap, out short pageCount);
        void GetDeviceBounds(IPrinter Printer, short pageIndex, double overlap, short resolution, IEnvelope deviceBounds);
        void GetPageBounds(IPrinter Printer, short pageIndex, double overlap, IEnvelope pageBounds);
    }
}
