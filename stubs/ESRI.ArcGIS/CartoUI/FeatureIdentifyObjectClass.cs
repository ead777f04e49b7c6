// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.FeatureIdentifyObjectClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
namespace ESRI.ArcGIS.CartoUI
{
    public class FeatureIdentifyObjectClass
    {
        public IFeature Feature { get; set; }
        public void Flash(IScreenDisplay pDisplay) { }
    }
}
