// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.ITableControl3): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.GeoDatabaseUI;
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface ITableControl3 : ITableControl
    {
        void ExecuteOptionCommand(esriTableViewOptions option);
        void Redraw();
    }
}
