// Stand-in for the host's API (ESRI.ArcGIS.Carto.PageClass): a page that keeps its settings; one printer page, of its size.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public class PageClass : IPage
    {
        public IBackground Background { get; set; }
        public IColor BackgroundColor { get; set; }
        public IBorder Border { get; set; }
        public esriPageFormID FormID { get; set; }
        public bool IsPrintableAreaVisible { get; set; }
        public short Orientation { get; set; } = 1;
        public esriPageToPrinterMapping PageToPrinterMapping { get; set; }
        public bool StretchGraphicsWithPage { get; set; }
        public esriUnits Units { get; set; }
        public double Width { get; set; } = 8.5;
        public double Height { get; set; } = 11;

        public void QuerySize(out double Width, out double Height)
        {
            Width = this.Width;
            Height = this.Height;
        }

        public IEnvelope PrintableBounds { get; set; }
        public void PrinterPageCount(IPrinter Printer, double overlap, out short pageCount) => pageCount = 1;
        public void GetDeviceBounds(IPrinter Printer, short pageIndex, double overlap, short resolution, IEnvelope deviceBounds) => deviceBounds.PutCoords(0, 0, Width * resolution, Height * resolution);
        public void GetPageBounds(IPrinter Printer, short pageIndex, double overlap, IEnvelope pageBounds) => pageBounds.PutCoords(0, 0, Width, Height);
    }
}
