// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.JoinDataClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public class JoinDataClass
    {
    }
}
