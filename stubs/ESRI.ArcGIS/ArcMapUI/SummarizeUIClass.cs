// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.SummarizeUIClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public class SummarizeUIClass : ISummarizeUI
    {
    }
}
