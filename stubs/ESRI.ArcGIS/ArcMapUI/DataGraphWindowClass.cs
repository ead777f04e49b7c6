// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.DataGraphWindowClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.ArcMapUI
{
    public class DataGraphWindowClass : IDataWindow2
    {
        public void Destroy() { }
        public void Show(bool Show) { }
        public IApplication Application { get; set; }
        public IDataGraphBase DataGraphBase { get; set; }
    }
}
