// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.DataGraphWindowClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public class DataGraphWindowClass : ESRI.ArcGIS.Framework.IDataWindow2
    {
        public void Destroy() { }
    }
}
