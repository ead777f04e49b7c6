// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.SummarizeUIClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
namespace ESRI.ArcGIS.ArcMapUI
{
    public class SummarizeUIClass : ISummarizeUI
    {
        public IApplication Application { get; set; }
        public IField SummarizeField { get; set; }
        public bool SummarizeOnSelectedOnly { get; set; }
        public ITable SummarizeTable { get; set; }
        public void DoModal(int hWnd) { }
    }
}
