// Stand-in for the host's API (ESRI.ArcGIS.Framework.NumberFormatDialogClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
namespace ESRI.ArcGIS.Framework
{
    public class NumberFormatDialogClass : INumberFormatDialog
    {
        public INumberFormat NumberFormat { get; set; }
        public bool DoModal(int parentHWnd) { return default; }
    }
}
