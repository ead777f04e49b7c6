// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.FeatureIdentifyObjectClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.CartoUI
{
    public class FeatureIdentifyObjectClass
    {
    }
}
