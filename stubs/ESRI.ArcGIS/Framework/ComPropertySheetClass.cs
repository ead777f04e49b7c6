// Stand-in for the host's API (ESRI.ArcGIS.Framework.ComPropertySheetClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public class ComPropertySheetClass : IComPropertySheet
    {
    }
}
