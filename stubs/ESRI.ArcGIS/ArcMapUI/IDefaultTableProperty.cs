// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IDefaultTableProperty): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Display;
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IDefaultTableProperty
    {
        IColor SelectionColor { get; set; }
    }
}
