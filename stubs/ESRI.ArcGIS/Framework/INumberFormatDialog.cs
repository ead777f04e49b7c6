// Stand-in for the host's API (ESRI.ArcGIS.Framework.INumberFormatDialog): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
namespace ESRI.ArcGIS.Framework
{
    public interface INumberFormatDialog
    {
        INumberFormat NumberFormat { get; set; }
        bool DoModal(int parentHWnd);
    }
}
