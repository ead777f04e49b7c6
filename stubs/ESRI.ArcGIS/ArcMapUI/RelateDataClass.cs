// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.RelateDataClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.ArcMapUI
{
    public class RelateDataClass : IRelateData2
    {
    }
}
