// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.MemoryBlobStreamClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public class MemoryBlobStreamClass : IMemoryBlobStream2
    {
    }
}
