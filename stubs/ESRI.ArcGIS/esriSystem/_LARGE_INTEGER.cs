// Stand-in for the host's API (ESRI.ArcGIS.esriSystem._LARGE_INTEGER): a plain structure written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public struct _LARGE_INTEGER
    {
        public long QuadPart { get; set; }
    }
}
