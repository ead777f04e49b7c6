// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPVariable): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPVariable
    {
        string Name { get; }
        IGPValue Value { get; }
    }
}
