// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPEnvironmentClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPEnvironmentClass : IGPEnvironment
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Category { get; set; }
        public IGPDataType DataType { get; set; }
        public IGPValue Value { get; set; }
    }
}
