// Stand-in for the host's API (ESRI.ArcGIS.Display.DisplayTransformationClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public class DisplayTransformationClass
    {
    }
}
