// Stand-in for the host's API (ESRI.ArcGIS.Framework.esriProgressAnimationTypes): a plain enum written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public enum esriProgressAnimationTypes
    {
        esriProgressSpiral = 0,
        esriProgressGlobe = 1,
    }
}
