// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPLinearUnit): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPLinearUnit : IGPValue
    {
        esriUnits Units { get; set; }
        double Value { get; set; }
    }
}
