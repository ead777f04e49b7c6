// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.MetadataSynchronizerClass): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>The host's synchronizer manager; the stand-in has no synchronizers of its own.</summary>
    public class MetadataSynchronizerClass : IMetadataSynchronizerManager
    {
        public int NumSynchronizers { get { return 0; } }
        public IMetadataSynchronizer GetSynchronizer(int index) { throw new System.ArgumentOutOfRangeException("index"); }
        public bool GetEnabled(int index) { throw new System.ArgumentOutOfRangeException("index"); }
        public void SetEnabled(int index, bool enabled) { throw new System.ArgumentOutOfRangeException("index"); }
    }
}
