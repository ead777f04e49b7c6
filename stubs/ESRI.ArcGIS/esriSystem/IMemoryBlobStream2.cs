// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IMemoryBlobStream2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IMemoryBlobStream2 : IMemoryBlobStream
    {
    }
}
