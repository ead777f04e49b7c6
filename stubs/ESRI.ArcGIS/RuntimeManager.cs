// Stand-in for the host's API (ESRI.ArcGIS.RuntimeManager): the runtime that is bound; here the stand-in's own.
namespace ESRI.ArcGIS
{
    public static class RuntimeManager
    {
        public static RuntimeInfo ActiveRuntime { get; } = new RuntimeInfo();
    }
}
