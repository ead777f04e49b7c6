// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPEnvironmentManager): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPEnvironmentManager
    {
        IGPEnvironmentManager Parent { get; }
        void AddEnvironment(IGPEnvironment environment);
        IGPEnvironment FindEnvironment(string name);
        object GetEnvVariant(IGPEnvironment environment);
        void RemoveEnvironment(IGPEnvironment environment);
    }
}
