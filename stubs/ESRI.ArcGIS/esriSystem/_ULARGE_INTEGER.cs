// Stand-in for the host's API (ESRI.ArcGIS.esriSystem._ULARGE_INTEGER): a plain structure written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public struct _ULARGE_INTEGER
    {
        public ulong QuadPart { get; set; }
    }
}
