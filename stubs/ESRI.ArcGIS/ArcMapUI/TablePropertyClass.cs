// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.TablePropertyClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using stdole;
namespace ESRI.ArcGIS.ArcMapUI
{
    public class TablePropertyClass : TableCharacteristicsBase, ITableProperty3, ITableSelectionColor
    {
        public IFeatureLayer FeatureLayer { get; set; }
        public IColor SelectedTableSelectionColor { get; set; }
        public IColor SelectionColor { get; set; }
        public ITable Table { get; set; }
        public ILayer Layer { get; set; }
        public IStandaloneTable StandaloneTable { get; set; }
    }
}
