// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableFrame): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.GeoDatabaseUI;
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableFrame
    {
        ITableProperty TableProperty { get; set; }
        ITableView TableView { get; set; }
    }
}
