// Stand-in for the host's API (ESRI.ArcGIS.Display.tagRECT): a plain struct written from the suite's calls; no GIS engine.
// Stand-in for the host's API (ESRI.ArcGIS.Display.tagRECT): a plain structure written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
