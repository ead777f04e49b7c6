// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPEnvironmentManagerClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPEnvironmentManagerClass : IGPEnvironmentManager
    {
        private readonly List<IGPEnvironment> _environments = new List<IGPEnvironment>();

        public IGPEnvironmentManager Parent { get; set; }
        public void AddEnvironment(IGPEnvironment environment) => _environments.Add(environment);

        /// <summary>
        /// Finds the environment here, else in the parent manager.
        /// </summary>
        public IGPEnvironment FindEnvironment(string name) => _environments.Find(e => e.Name == name) ?? Parent?.FindEnvironment(name);

        public object GetEnvVariant(IGPEnvironment environment) => FindEnvironment(environment.Name)?.Value?.GetAsText();
        public void RemoveEnvironment(IGPEnvironment environment) => _environments.RemoveAll(e => e.Name == environment.Name);
    }
}
