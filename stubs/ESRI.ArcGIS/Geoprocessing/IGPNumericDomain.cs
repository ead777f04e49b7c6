// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPNumericDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPNumericDomain : IGPDomain
    {
        bool AllowEmpty { get; set; }
        double LowLimit { get; set; }
        bool LowLimitInclusive { get; set; }
        void SetHighLimit(bool inclusive, double limit);
    }
}
