// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessor.Geoprocessor): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessor
{
    public class Geoprocessor
    {
        public object GetEnvironmentValue(string environmentName) => null;
    }
}
