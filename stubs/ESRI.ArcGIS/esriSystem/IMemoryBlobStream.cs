// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IMemoryBlobStream): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IMemoryBlobStream
    {
        uint Size { get; }
        void AttachToMemory(ref byte memory, uint size, int flags);
        void SaveToFile(string fileName);
        void LoadFromFile(string fileName);
    }
}
