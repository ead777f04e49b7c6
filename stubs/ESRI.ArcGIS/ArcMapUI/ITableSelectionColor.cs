// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableSelectionColor): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableSelectionColor
    {
        IColor SelectionColor { get; set; }
        IColor SelectedTableSelectionColor { get; set; }
    }
}
