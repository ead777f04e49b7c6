// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IExtension): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IExtension
    {
        string Name { get; }
        void Shutdown();
        void Startup(ref object initializationData);
    }
}
