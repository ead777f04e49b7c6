// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.JoinDataClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.ArcMapUI
{
    public class JoinDataClass
    {
        public IApplication Application { get; set; }
        public ILayer Layer { get; set; }
        public IStandaloneTable StandaloneTable { get; set; }
        public bool DoModal(int hWnd) { return default; }
    }
}
