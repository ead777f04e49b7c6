// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.TableFrameClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.ArcMapUI
{
    public class TableFrameClass : ITableFrame
    {
        public int StartCol { get; set; }
        public int StartRow { get; set; }
        public ITable Table { get; set; }
        public ITableProperty TableProperty { get; set; }
        public ITableView TableView { get; set; }
    }
}
