// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IMetadataSynchronizerManager): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IMetadataSynchronizerManager
    {
        int NumSynchronizers { get; }
        IMetadataSynchronizer GetSynchronizer(int index);
        bool GetEnabled(int index);
        void SetEnabled(int index, bool enabled);
    }
}
