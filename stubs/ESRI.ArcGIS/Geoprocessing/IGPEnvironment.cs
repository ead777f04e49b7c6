// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPEnvironment): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPEnvironment
    {
        string Name { get; set; }
        string DisplayName { get; set; }
        string Category { get; set; }
        IGPDataType DataType { get; set; }
        IGPValue Value { get; set; }
    }
}
