// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.RelateDataClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
namespace ESRI.ArcGIS.ArcMapUI
{
    public class RelateDataClass : IRelateData2
    {
        public IApplication Application { get; set; }
        public ITable RelateOrigin { get; set; }
        public IRelationshipClass DoModal(int hWnd) { return default; }
        public ILayer Layer { get; set; }
        public IStandaloneTable StandaloneTable { get; set; }
    }
}
