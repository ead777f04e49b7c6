// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.ITableView): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface ITableView
    {
        bool ShowSelected { get; set; }
        void Show(int hWndParent, ref tagRECT rect, bool Show);
    }
}
